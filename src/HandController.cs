/*
 * Steers the two hands with the mouse. Holding the left button turns the left arm's origin, and
 * the right button turns the right one. Update clamps the target angles to per-hand limits, eases
 * the current angles toward them, and places each hand target radius units in front of its origin.
 * OnAnimatorIK then pulls the hands toward those targets.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class HandController : MonoBehaviour
{
    [SerializeField] private Transform leftHandOrigin;
    [SerializeField] private Transform leftHandTarget;

    [SerializeField] private Transform rightHandOrigin;
    [SerializeField] private Transform rightHandTarget;
    [SerializeField] private float radius = 1f;

    [SerializeField] private Vector3 leftHandAnglesMin = new Vector3(-80, -100, 0);
    /// <summary>
    /// Limits are Euler degrees per axis. Left yaw runs from -100 to 1 and right yaw from -1 to
    /// 100, so each hand swings mostly to one side of zero.
    /// </summary>
    [SerializeField] private Vector3 leftHandAnglesMax = new Vector3(80, 1, 1);

    [SerializeField] private Vector3 rightHandAnglesMin = new Vector3(-80, -1, 0);
    [SerializeField] private Vector3 rightHandAnglesMax = new Vector3(80, 100, 1);

    [SerializeField] private float speed = 1f;
    [SerializeField] private float lerpFactor = 10f;

    private Vector3 leftHandAngles;
    private Vector3 rightHandAngles;

    private Vector3 leftHandAnglesTarget;
    private Vector3 rightHandAnglesTarget;

    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    private static Vector3 ClampVector3Axes(Vector3 value, Vector3 min, Vector3 max)
    {
        // Each axis is clamped on its own, so one out-of-range axis does not affect the others.
        return new Vector3(Mathf.Clamp(value.x, min.x, max.x), Mathf.Clamp(value.y, min.y, max.y), Mathf.Clamp(value.z, min.z, max.z));
    }

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            leftHandAnglesTarget.y += Input.GetAxis("Mouse X") * speed;
            // Mouse Y is subtracted, so moving the mouse up gives a negative x angle, which tilts
            // the forward axis upward.
            leftHandAnglesTarget.x -= Input.GetAxis("Mouse Y") * speed;
        }

        if (Input.GetMouseButton(1))
        {
            rightHandAnglesTarget.y += Input.GetAxis("Mouse X") * speed;
            rightHandAnglesTarget.x -= Input.GetAxis("Mouse Y") * speed;
        }

        // The target is clamped rather than the eased angle, so it never builds up past a limit,
        // and reversing the mouse takes effect at once.
        leftHandAnglesTarget = ClampVector3Axes(leftHandAnglesTarget, leftHandAnglesMin, leftHandAnglesMax);
        rightHandAnglesTarget = ClampVector3Axes(rightHandAnglesTarget, rightHandAnglesMin, rightHandAnglesMax);

        // At 60 fps the factor is about 0.17, so each frame closes about 17% of the remaining gap.
        // Below 10 fps the factor passes 1 and Lerp clamps it, so the hand snaps to the target.
        leftHandAngles = Vector3.Lerp(leftHandAngles, leftHandAnglesTarget, Time.deltaTime * lerpFactor);
        rightHandAngles = Vector3.Lerp(rightHandAngles, rightHandAnglesTarget, Time.deltaTime * lerpFactor);

        // Local rotation is relative to the parent, so the arm's aim turns with the body.
        leftHandOrigin.localRotation = Quaternion.Euler(leftHandAngles);
        // With radius 1, the target sits one unit along the origin's forward axis and copies its
        // rotation.
        leftHandTarget.position = leftHandOrigin.position + leftHandOrigin.forward * radius;
        leftHandTarget.rotation = leftHandOrigin.rotation;

        rightHandOrigin.localRotation = Quaternion.Euler(rightHandAngles);
        rightHandTarget.rotation = rightHandOrigin.rotation;
        rightHandTarget.position = rightHandOrigin.position + rightHandOrigin.forward * radius;
    }

    private void OnAnimatorIK()
    {
        if (animator)
        {
            if (leftHandTarget != null)
            {
                // A weight of 0.7 places the hand 70% of the way from the animated pose to the
                // target.
                animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0.7f);
                animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0.7f);

                animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandTarget.position);
                animator.SetIKRotation(AvatarIKGoal.LeftHand, leftHandTarget.rotation);
            }

            if (rightHandTarget != null)
            {
                animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.7f);
                animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0.7f);

                animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandTarget.position);
                animator.SetIKRotation(AvatarIKGoal.RightHand, rightHandTarget.rotation);
            }
        }

        else
        {
            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
        }
    }
}
