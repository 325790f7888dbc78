using UnityEngine;
using System.Collections;

public class DelayEase : MonoBehaviour {
	
	// Use this for initialization
	IEnumerator Start () {
		
		yield return new WaitForSeconds(1);
		
		// Every component on this object that has ShowUp receives it one second after the start.
		gameObject.SendMessage("ShowUp");
		
	}
	
	// Update is called once per frame
	void Update () {	
	}


}
