/*
 * Each press plays the optional click clip and mutes or unmutes this object's AudioSource, then
 * copies the new volume into the public field.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour {
    public AudioClip mouseDown;
    public float volume = 1;

    public void OnInputDown()
    {
        if (mouseDown != null)
        {
            AudioSource.PlayClipAtPoint(mouseDown, Vector3.zero);
        }

        // Any volume above 0 counts as on, so a volume of 0.5 is turned off rather than up.
        if (audio.volume > 0)
        {
            audio.volume = 0;
        }
        else
        {
            audio.volume = 1;
        }

        volume = audio.volume;        
    }

}
