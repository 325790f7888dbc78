using UnityEngine;

public class CopiarCamara : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		// Esto es para que se vea la caja de la camara main en vuelos/iphone y direct3d
		bool seCorreEnDirecct3D = SystemInfo.graphicsDeviceVersion.IndexOf("Direct3D") > -1;
		// Outside Direct3D the copy camera is reset onto its parent.
		if(!seCorreEnDirecct3D) {
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
	}
	
	// Update is called once per frame
	void Update () {	
		// Matches the main camera zoom every frame.
		camera.orthographicSize = Camera.main.orthographicSize;	
	}
}
