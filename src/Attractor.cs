/*
 * Pulls rigidbodies toward this object while a key is held. Each physics step it finds colliders
 * inside a box set by this transform and pushes each attached rigidbody toward the object's pivot.
 * When the object is selected, the editor draws that box in local space.
 */
using UnityEngine;

public class Attractor : MonoBehaviour
{
    [SerializeField] private Vector3 position = Vector3.zero;
    [SerializeField] private Vector3 halfExtents = new Vector3(0.5f, 0.5f, 1.0f);
    [SerializeField] private float attractForce = 1000f;
    [SerializeField] private KeyCode button;
    [SerializeField] private LayerMask layerMask;


    void Start()
    {
        
    }

    // Force is added once per physics step, so the pull does not grow with the frame rate.
    void FixedUpdate()
    {
        if (Input.GetKey(button))
        {
            Debug.Log("Attractor on");
            // The box centre and half extents are given in local space, so they are mapped to
            // world space through the transform and its lossy scale.
            Collider[] colliders = Physics.OverlapBox(transform.TransformPoint(position), Vector3.Scale(halfExtents, transform.lossyScale), transform.rotation, layerMask);

            Debug.Log("Attractor found " + colliders.Length + " colliders");

            foreach (Collider col in colliders)
            {
                // A body with several colliders inside the box gets one push per collider.
                Rigidbody rb = col.attachedRigidbody;

                if (rb)
                {
                    Debug.Log("Attractor found a rigidbody");
                    // Force grows linearly with distance from the pivot. With attractForce 1000, a
                    // body 2 units away gets 2000 per step, and a body at the pivot gets none.
                    rb.AddForce((transform.position - rb.position) * attractForce);
                }
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.DrawWireCube(position, halfExtents * 2);
    }
}
