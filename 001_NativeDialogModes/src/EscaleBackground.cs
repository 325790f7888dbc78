using UnityEngine;

public class EscaleBackground : MonoBehaviour {
	public MeshFilter backG;
	// Use this for initialization
	void Start () {
		// Scales by the background size projected to screen as a fraction of screen width and
		// height.
		float xBg = Camera.main.WorldToScreenPoint(backG.renderer.bounds.size).x/Screen.width*transform.localScale.x;
		float yBg = Camera.main.WorldToScreenPoint(backG.renderer.bounds.size).y/Screen.height*transform.localScale.y;
		transform.localScale = new Vector3(xBg, yBg, transform.localScale.z);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
