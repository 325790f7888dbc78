/*
 * On the first trigger entry, plays the mower sound; 1.7 seconds later it plays the bins sound and
 * a random bacteria scare sound.
 */
using UnityEngine;
using System.Collections;

public class MowertAudioPlayer : MonoBehaviour {

    public AudioClip lawnMowertSound;
    public AudioClip dropBinsSound;

    private bool hitMowert;

    void OnTriggerEnter(Collider col)
    {
        // Only the first entry counts; later entries start no new sound sequence.
        if (hitMowert) return;

        hitMowert = true;
        AudioSource.PlayClipAtPoint(lawnMowertSound, Vector3.zero, 0.9f);
        StartCoroutine(Scare());
    }

    IEnumerator Scare()
    {
        yield return new WaitForSeconds(1.7f);
        AudioSource.PlayClipAtPoint(dropBinsSound, Vector3.zero, 0.9f);
        BacteriasSoundController.instance.PlayClipAtPoint(BacteriasSoundController.Action.SCARE);
    }
}
