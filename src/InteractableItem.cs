/*
 * Base for objects that have an action value and respond when Interact is called with a force.
 */
using UnityEngine;

public abstract class InteractableItem : MonoBehaviour
{
    public float actionValue;

    public abstract void Interact(float interactionForce);
}
