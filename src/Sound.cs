/*
 * Plays Hit per collision, with volume scale equal to impact speed minus one.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public AudioSource Audio;
    public AudioClip Hit;

    private void OnCollisionEnter(Collision collision)
    {
        Audio.PlayOneShot(Hit, collision.relativeVelocity.magnitude - 1);
    }
}
