/*
 * Trigger area that counts the collectibles inside it. An entering collectible raises the player's
 * count for its type and adds its value through CalculateScore. A leaving one lowers the count and
 * passes the negated value.
 */
using UnityEngine;

public class Home : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        CollectibleItem collectible = other.GetComponent<CollectibleItem>();
        if(collectible)
        {
            if (Player.instance.itemAmounts.ContainsKey(collectible.itemType))
                Player.instance.itemAmounts[collectible.itemType] += 1;
            else
                Player.instance.itemAmounts.Add(collectible.itemType, 1);
            
            Player.instance.CalculateScore(collectible.itemType, collectible.itemValue);
        }
    }

    void OnTriggerExit(Collider other)
    {
        CollectibleItem collectible = other.GetComponent<CollectibleItem>();
        if(collectible)
        {
            // The count stops at zero, but the negated value is still passed to CalculateScore.
            if (Player.instance.itemAmounts.ContainsKey(collectible.itemType) && Player.instance.itemAmounts[collectible.itemType] > 0)
                Player.instance.itemAmounts[collectible.itemType] -= 1;

            Player.instance.CalculateScore(collectible.itemType, -collectible.itemValue);
        }
    }
}
