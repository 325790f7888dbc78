using UnityEngine;

public class Menu : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnGUI () {	
		// The buttons are centred horizontally, 100 wide, with the first 50 above centre and the
		// second 50 below.
		if (GUI.Button(new Rect(Screen.width/2-50, Screen.height/2-50, 100, 50), "Aritmetica"))
        {
			Application.LoadLevel("Aritmetica");
        }
		
		if (GUI.Button(new Rect(Screen.width/2-50, Screen.height/2+50,100,50), "Memoria"))
        {
			Application.LoadLevel("Memoria");
		}
	}
	
}
