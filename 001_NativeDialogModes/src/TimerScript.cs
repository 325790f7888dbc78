using UnityEngine;

/// <summary>
/// The time left in a level (one in each Nivel-N scene); NivelController turns what is left into
/// the time bonus when the level is won.
/// </summary>
public class TimerScript : MonoBehaviour {
	//Segundos que tiene el nivel
	public float tiempoParaTerminar = 60f;
	//Segundos que quedan, de tiempoParaTerminar a 0
	[HideInInspector]
	public float tiempo;
	
	void Awake () {
		tiempo = tiempoParaTerminar;
	}
	
	void Update () {
		// NivelController turns puedeZoom off when the level is decided: won, or the last tank shot.
		if (NivelController.instance.puedeZoom)
			tiempo = Mathf.Max(tiempo - Time.deltaTime, 0f);
	}
}
