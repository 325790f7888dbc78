/*
 * Spawns one copy of the atractor object on the first trigger entry and never again.
 */
using UnityEngine;

public class AtractorOnTrigger : MonoBehaviour {
	public Transform atractor;
	
	private bool hecho;
	
	void OnTriggerEnter( Collider other )
    {
		if(!hecho) {
			Object.Instantiate(atractor);
			hecho = true;
		}		
    }
}
