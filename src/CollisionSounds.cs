/*
 * Plays a random collision clip on each impact, with volume set by impact speed. The source stays
 * muted for the first five seconds after Start.
 */
using UnityEngine;

public class CollisionSounds : MonoBehaviour
{
    private AudioSource audioSource;

    private void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        if(!audioSource)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        audioSource.mute = true;
        Invoke("EnableAudio", 5.0f);
    }

    private void EnableAudio()
    {
        audioSource.mute = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(audioSource)
            audioSource.PlayOneShot(AudioConfig.Instance.RandomCollisionSound(), collision.relativeVelocity.magnitude / 10);
    }
}
