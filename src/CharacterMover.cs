/*
 * Moves a physics-driven character. Update records the jump key and gives the animator the
 * horizontal speed and its angle from facing. FixedUpdate applies WASD forces, mouse turning and
 * the jump. The jump flag is the only state passed from Update to FixedUpdate.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class CharacterMover : MonoBehaviour {
    [SerializeField] private Animator animator;
    [SerializeField] private float moveForce = 700.0f;
    [SerializeField] private float turnTorque = 10.0f;
    [SerializeField] private float jumpForce = 500.0f;
    
    private Rigidbody rigidbody;
    private bool jumpPressed;
    
    void Start () {
        rigidbody = GetComponent<Rigidbody>();
        Cursor.lockState = CursorLockMode.Locked;
	}
	
	void Update () {
        // A key-down lasts one frame, so it is kept for the next physics step.
        if (Input.GetKeyDown(KeyCode.E))
            jumpPressed = true;

        // Velocity is projected onto the plane perpendicular to up, so falling or jumping does not
        // count as walking.
        Vector3 targetVelocity = Vector3.ProjectOnPlane(rigidbody.velocity, transform.up);

        // Signed angle from facing to motion: moving straight right gives 90 and moving backward
        // gives about 180.
        float targetAngle = Vector3.SignedAngle(transform.forward, targetVelocity, transform.up);
        animator.SetFloat("walkAngle", targetAngle);
        animator.SetFloat("walkSpeed", targetVelocity.magnitude);

    }

    void FixedUpdate () {

        if (Input.GetKey(KeyCode.W))
        {
            rigidbody.AddForce(transform.forward * moveForce);
        }

        if (Input.GetKey(KeyCode.A))
        {
            rigidbody.AddForce(-transform.right * moveForce);
        }

        if (Input.GetKey(KeyCode.S))
        {
            rigidbody.AddForce(-transform.forward * moveForce);
        }

        if (Input.GetKey(KeyCode.D))
        {
            rigidbody.AddForce(transform.right * moveForce);
        }

        // Holding either mouse button leaves yaw alone, because HandController uses those buttons
        // to steer the hands.
        if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1))
        {
            // The mouse delta is clamped to plus or minus 1, so one step turns at most turnTorque
            // degrees, which is 10 by default.
            transform.Rotate(0.0f, turnTorque * Mathf.Clamp(Input.GetAxis("Mouse X"), -1.0f, 1.0f), 0.0f);
        }

        // Jumps only when a ray from half a unit above the pivot hits something within one unit,
        // that is, ground at most half a unit below the pivot.
        if (jumpPressed && Physics.Raycast(transform.position + Vector3.up * 0.5f, Vector3.down, 1f))
        {
            rigidbody.AddForce(transform.up * jumpForce, ForceMode.Impulse);
        }
        // The flag is cleared every step, so a press while airborne is dropped rather than kept
        // until landing.
        jumpPressed = false;
        
    }
}
