/*
 * Plays the hover clip on enter and the click clip on press, and only when that clip has been
 * assigned.
 */
using UnityEngine;

public class PlayButtonAudio : MonoBehaviour {

    public AudioClip mouseOver;
    public AudioClip mouseClick;

    public void OnInputEnter()
    {
        if (mouseOver != null)
        {
            AudioSource.PlayClipAtPoint(mouseOver, Vector3.zero);
        }
    }

    public void OnInputDown() 
    {
        if (mouseClick != null)
        {
            AudioSource.PlayClipAtPoint(mouseClick, Vector3.zero);
        }
    }
}
