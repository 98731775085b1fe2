/*
 * Holds the game's sound clips in one scene-wide instance, reached through Instance, and picks
 * random clips from the collision, hit and enjoyment arrays.
 */
using UnityEngine;

public class AudioConfig : MonoBehaviour
{
	public AudioClip[] collisionSounds;
	public AudioClip[] getHitSounds;
	public AudioClip neighbourFaintSound;
	public AudioClip neighborHello;
	public AudioClip neighborAngry;
	public AudioClip[] enjoymentSounds;
	public AudioClip unEnjoymentSound;


	public AudioClip RandomCollisionSound()
	{
		// The integer Random.Range excludes its upper bound, so any index can come back. An empty
		// array throws here.
		return collisionSounds[Random.Range(0, collisionSounds.Length)];
	}

	public AudioClip RandomGetHitSound()
	{
		return getHitSounds[Random.Range(0, getHitSounds.Length)];
	}

	public AudioClip RandomEnjoymentSound()
	{
		return enjoymentSounds[Random.Range(0, enjoymentSounds.Length)];
	}

	public static AudioConfig Instance
	{
		get;
		private set;
	}

	private void Awake()
	{
		if(Instance)
		{
			Debug.LogError("Multiple AudioConfigs detected, there can be only one!");
		}

		// A second instance logs an error but still replaces the first as Instance.
		Instance = this;
	}
}
