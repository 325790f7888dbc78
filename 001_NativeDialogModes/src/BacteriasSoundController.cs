/*
 * Scene-wide sound player reached through the static instance, which Awake sets and
 * OnApplicationQuit clears. PlayClipAtPoint picks a random clip from the array that matches the
 * action and plays it at the world origin.
 */
using UnityEngine;

public class BacteriasSoundController : MonoBehaviour 
{
    public AudioClip[] die;
    public AudioClip[] laugh;
    public AudioClip[] scare;

    private static BacteriasSoundController _instance;

    public static BacteriasSoundController instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnApplicationQuit()
    {
        _instance = null;
    }

    public void PlayClipAtPoint(Action action)
    {
        switch (action)
        { 
            case Action.DIE:
                // The integer Random.Range excludes its upper bound, so any index from 0 to
                // Length-1 can come up; each array needs at least one clip.
                AudioSource.PlayClipAtPoint(die[Random.Range(0, die.Length)], Vector3.zero);
                break;
            case Action.LAUGH:
                AudioSource.PlayClipAtPoint(laugh[Random.Range(0, laugh.Length)], Vector3.zero);
                break;
            case Action.SCARE:
                AudioSource.PlayClipAtPoint(scare[Random.Range(0, scare.Length)], Vector3.zero);
                break;
        }
    }

    public enum Action
    {
        DIE,
        LAUGH,
        SCARE
    }
}
