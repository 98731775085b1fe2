/*
 * Base for world items. Each one carries a category, which Player uses as the key for score
 * weights and item counts.
 */
using UnityEngine;

public abstract class Item : MonoBehaviour
{
    public enum ItemType
    {
        Social,
        InteriorDesign,
        Pet,
        Garden,
        Family,
        Entertainment,
        Decoration,
        Bed,
        Generic
    }

    public ItemType itemType;
}
