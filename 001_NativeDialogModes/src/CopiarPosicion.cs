using UnityEngine;

public class CopiarPosicion : MonoBehaviour {

	public Transform transformASeguir;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Follows the target's position each frame, without rotation.
		transform.position = transformASeguir.position;
	}
}
