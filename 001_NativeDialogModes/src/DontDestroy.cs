using UnityEngine;

public class DontDestroy : MonoBehaviour {
	void Awake () {
		// Keeps this object across scene loads.
		DontDestroyOnLoad (this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
