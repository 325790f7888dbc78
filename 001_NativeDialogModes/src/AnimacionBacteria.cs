using UnityEngine;

public class AnimacionBacteria : MonoBehaviour {
	
	protected AnimationXMLComponentEnhanced animacionBacteria;
	
	// Use this for initialization
	void Start () {
		// Plays on the object found by name, not on this one, and throws if no such object exists.
		animacionBacteria = GameObject.Find("MenPrin Play").GetComponent( "AnimationXMLComponentEnhanced" ) as AnimationXMLComponentEnhanced;
		animacionBacteria.Play("default", 10);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
