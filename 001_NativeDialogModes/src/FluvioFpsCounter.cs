using UnityEngine;
 
[AddComponentMenu("Fluvio Example Project/FPS Counter")]
public class FluvioFpsCounter :MonoBehaviour {
	public float updateInterval = 0.5f;
 
	private float accum = 0.0f; // FPS accumulated over the interval
	private int frames = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	int collectionCount = 0;
 
	void  Start (){
		// Without a GUIText the component only disables itself and the object survives.
		if( !GetComponent<GUIText>() ) 
			{
			print ("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
			}
		timeleft = updateInterval;
		// With a GUIText the whole GameObject is destroyed at start.
		Destroy(gameObject);
	}
 
	void  Update (){
	
	}
}
