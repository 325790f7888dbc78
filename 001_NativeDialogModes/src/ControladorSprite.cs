/*
 * Picks a frame of a 4x4 sprite sheet from the reference transform's local x rotation by shifting
 * the material's texture offset each frame.
 */
using UnityEngine;

public class ControladorSprite : MonoBehaviour
{
	public Transform transformReferencia;
    private Renderer myRenderer;
    private int numeroFrames;
	
    private Vector2 filasColumnas = new Vector2(4,4);	
	private float intervalos;
	private float anguloMayor = 30;
	private float anguloMenor = 300;
	
	private int moverX;
	
	private float anguloActual;

	// Use this for initialization
	void Start () {
		numeroFrames = Mathf.FloorToInt(filasColumnas.x * filasColumnas.y);
		// The usable arc runs from 300 degrees through 360 to 30, which is 90 degrees; split over
		// 16 frames, each frame covers 5.625 degrees.
		intervalos = ((anguloMayor + 360) - anguloMenor)/numeroFrames;
		myRenderer = transform.renderer;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Angles up to 31 are lifted by 360, so the arc becomes one rising range from 300 to about
		// 390; for example, 10 becomes 370.
		anguloActual = transformReferencia.localEulerAngles.x < anguloMayor + 1 ? transformReferencia.localEulerAngles.x + 360 : transformReferencia.localEulerAngles.x;
		
		moverX = Mathf.FloorToInt((anguloActual - anguloMenor)/intervalos);
		// Clamps the frame to 0..15, so angles outside the arc show the first or last frame.
		moverX = moverX < 0 ? 0 : moverX >= numeroFrames ? numeroFrames -1 : moverX;
		
        // moverX 5 gives an x offset of 1.25 and a y offset of 0.75 - 1*0.25 = 0.5, so the row
        // steps down once every four frames.
        myRenderer.material.SetTextureOffset("_MainTex", new Vector2( moverX * (1/filasColumnas.x), (filasColumnas.y - 1)/filasColumnas.y - Mathf.FloorToInt(moverX * (1/filasColumnas.x)) *(1/filasColumnas.y)));
		
	}
}
