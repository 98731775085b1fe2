/*
 * Base for items that carry a score value and react when a Grabber picks them up.
 */
using UnityEngine;

public abstract class CollectibleItem : Item
{
    public float itemValue;

    public abstract void OnCollect();
}
