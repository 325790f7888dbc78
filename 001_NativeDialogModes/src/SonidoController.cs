/*
 * Plays numbered clips for every game script through one scene instance, which the instance
 * property finds with FindObjectOfType on first use and caches.
 */
using UnityEngine;

public class SonidoController : MonoBehaviour {
	
	//==SINGLETON
	static SonidoController s_Instance = null;
	
	public static SonidoController instance
	{
		get
		{
			// Instance required for the first time, we look for it
			if (s_Instance == null)
			{
			s_Instance = FindObjectOfType(typeof(SonidoController)) as SonidoController;
			}
		
			return s_Instance;
		}
	}
	
	public AudioClip[] clips = new AudioClip[10];
	
	public void PlaySound(int index, float volume) {
		// Plays at the world origin; index must lie inside clips as set in the inspector.
		AudioSource.PlayClipAtPoint(clips[index],Vector3.zero,volume);
	}
	
	public void PlaySound(int index) {
		AudioSource.PlayClipAtPoint(clips[index],Vector3.zero,1f);
	}
	
}
