/*
 * Plays the assigned animation on the first trigger entry only; later entries do nothing.
 */
using UnityEngine;

public class AnimacionPlayOnTrigger : MonoBehaviour {
	public Animation animacion;
	
	private bool hecho;
	
	void OnTriggerEnter( Collider other )
    {
		if(!hecho) {
			animacion.Play();
			hecho = true;
		}
    }
}
