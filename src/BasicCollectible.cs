/*
 * Collectible that, at start, adds a highlight child only when the player's score weight for its
 * type times its value is positive.
 */
using UnityEngine;

public class BasicCollectible : CollectibleItem
{
	[SerializeField]
	private Transform hilightPrefab;

	private void Start()
	{
		if (hilightPrefab)
		{
			if (Player.instance.scoreWeights[itemType] * itemValue > 0.0f)
			{
				Transform hilight = Instantiate(hilightPrefab);
				hilight.SetParent(transform, false);
			}

		}
		else
		{
			Debug.Log(name + " doesn't have highlight prefab");
		}
	}

	public override void OnCollect()
	{

	}
}
