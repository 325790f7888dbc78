/*
 * Moves a check mark into its slot marker and, later, out again. The controller sets moverInicio
 * or moverSalir and resets the public tParam between the two moves.
 */
using UnityEngine;

public class Correcto : MonoBehaviour {
	
	public float tParam;
	
	private Vector3 initialScale, initialPos;
	
	public AudioClip cheers;
	
	public Transform correctoOff;
	
	public bool moverInicio, moverSalir;
	
	public int indice;
	
	void Start () {
		// Start captures the spawn position and scale, which both moves use as endpoints.
		initialPos = this.transform.position;
		initialScale = this.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		if(moverInicio)MoverInicio();
		
		if(moverSalir)MoverSalir(indice);
	}
	
	void MoverInicio()
	{
		tParam+=Time.deltaTime*1.5f;
		// At 1.5 per second the move takes about 0.67 s, and z ends 1 unit in front of the marker.
		this.transform.position = new Vector3(Mathf.Lerp(initialPos.x,correctoOff.position.x,tParam),Mathf.Lerp(initialPos.y,correctoOff.position.y,tParam),Mathf.Lerp(initialPos.z,correctoOff.position.z-1,tParam));
		
		this.transform.localScale = new Vector3(Mathf.Lerp(initialScale.x,correctoOff.localScale.x,tParam),Mathf.Lerp(initialScale.y,correctoOff.localScale.y,tParam),Mathf.Lerp(initialScale.z,correctoOff.localScale.z,tParam));

	}
	
	void MoverSalir(int index)
	{
		tParam+=Time.deltaTime*0.75f;
		// The exit x is offset by -2 for index 0 and by +1.5 for index 1.
		this.transform.position = new Vector3(Mathf.Lerp(correctoOff.position.x,initialPos.x+(-2+index*3.5f),tParam),Mathf.Lerp(correctoOff.position.y,initialPos.y,tParam),Mathf.Lerp(correctoOff.position.z,initialPos.z-1,tParam));
		
		this.transform.localScale = new Vector3(Mathf.Lerp(correctoOff.localScale.x,initialScale.x,tParam),Mathf.Lerp(correctoOff.localScale.y,initialScale.y,tParam),Mathf.Lerp(correctoOff.localScale.z,initialScale.z,tParam));
	}
}
