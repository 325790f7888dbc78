/*
 * Each trigger entry plays the short-circuit clip, then starts a fade of this object's AudioSource
 * once that clip has finished.
 */
using UnityEngine;
using System.Collections;

public class StreetLightAudioPlayer : MonoBehaviour {

    public AudioClip shortCircuit;
    public AudioClip carsDrivingOff;

    void OnTriggerEnter(Collider col)
    {
        AudioSource.PlayClipAtPoint(shortCircuit, Vector3.zero);
        StartCoroutine(DriveOff());       
    }

    IEnumerator DriveOff()
    {    
        bool playDriveOff = false;
          
        yield return new WaitForSeconds(shortCircuit.length);

        // The volume drops by 3 per second, so a full fade from 1 takes about a third of a second.
        // The drive-off clip plays once, on the first frame the volume falls below 0.7.
        while (audio.volume > 0)
        {
            audio.volume -= Time.deltaTime * 3;
            if (!playDriveOff && audio.volume < 0.7f)
            {
                playDriveOff = true;
                AudioSource.PlayClipAtPoint(carsDrivingOff, Vector3.zero);
            }
            yield return null;
        }
    }
}
