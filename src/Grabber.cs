/*
 * Lets a body pick up objects it touches while a key is held. Touched rigidbodies on the grab
 * layers are parented to it, made kinematic and moved to its layer. When the key is released, all
 * of them are dropped together. Each physics step it derives its own velocity from its position
 * change and gives each carried body the velocity of its point on the grabber, so released objects
 * keep moving. Neighbor reads the public velocity to judge hits.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Grabber : MonoBehaviour
{
    [SerializeField] private KeyCode key = KeyCode.Space;
    public HashSet<Rigidbody> attachedRbs = new HashSet<Rigidbody>();
    [SerializeField] private LayerMask layersGrabbed;

    private Rigidbody rigidBody;
    private Vector3 lastPosition = Vector3.zero;
    public Vector3 velocity;

    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();
        lastPosition = rigidBody.position;
    }

    private void OnCollisionStay(Collision collision)
    {
        // Layer test: ORing the object's layer bit into the mask leaves the mask unchanged only
        // when that bit was already set.
        if (Input.GetKey(key) && collision.rigidbody && (layersGrabbed == (layersGrabbed | 1 << collision.gameObject.layer)))
        {
            if (!attachedRbs.Contains(collision.rigidbody))
            {
                collision.rigidbody.transform.SetParent(transform, true);
                collision.rigidbody.isKinematic = true;
                // Carried objects take the grabber's layer. On release they go to Default, not
                // back to their own layer.
                collision.gameObject.layer = rigidBody.gameObject.layer;

                if (collision.gameObject.GetComponent<Item>())
                {
                    CollectibleItem collectible = collision.gameObject.GetComponent<Item>() as CollectibleItem;
                    if (collectible)
                    {
                        // The set check above makes OnCollect run once per pick-up, not on every
                        // frame of contact.
                        collectible.OnCollect();
                    }
                }

                attachedRbs.Add(collision.rigidbody);
            }
        }
    }

    private void FixedUpdate()
    {
        // Velocity is overwritten by the position change per step. For example, 0.06 units over a
        // 0.02 s step gives 3 m/s.
        rigidBody.velocity = (rigidBody.position - lastPosition) / Time.deltaTime;
        velocity = rigidBody.velocity;

        foreach (Rigidbody attachedRigidbody in attachedRbs)
        {
            // GetRelativePointVelocity includes angular velocity, so a body farther from the
            // centre of a spinning grabber gets more speed.
            attachedRigidbody.velocity = rigidBody.GetRelativePointVelocity(attachedRigidbody.position);

        }

        if(!Input.GetKey(key))
        {
            foreach (Rigidbody attachedRigidbody in attachedRbs)
            {
                attachedRigidbody.isKinematic = false;
                attachedRigidbody.transform.SetParent(null);
                attachedRigidbody.gameObject.layer = LayerMask.NameToLayer("Default");
            }
            // The set is cleared after the loop because it cannot change while being enumerated.
            attachedRbs.Clear();
        }

        lastPosition = rigidBody.position;
    }
}
