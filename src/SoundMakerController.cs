using UnityEngine;

/// <summary>
/// Plays one sound from its own AudioSource where it stands, then removes itself once the clip has
/// played, so a sound can outlive the object that made it.
/// </summary>
public class SoundMakerController : MonoBehaviour
{
    public AudioClip sound;

    public void doSound()
    {
        GetComponent<AudioSource>().PlayOneShot(sound, 1f);
        Destroy(gameObject, sound.length);
    }
}
