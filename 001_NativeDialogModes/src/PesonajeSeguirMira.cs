/*
 * Aims this object at the MouseMira object while NivelController's arrow flag is on. It turns the
 * distance between capitan and mouse into the arrow's length, a power readout and the first fluid
 * emitter's force. Start caches the arrow parts' initial x values, which Update scales from.
 */
using UnityEngine;

public class PesonajeSeguirMira : MonoBehaviour {
	
	private Transform controladorMira;
	
	private Transform myTransform;
	
	public BrireTix.Fluvio.Fluid fluid;
	
	public Transform capitan;
	
	//Para Colocar la Fecha en la posición inicial x
	public Transform puntaFlecha;
	
	
	private float xPuntaFlechaInicial;
	private float xCuerpoFlechaInicial;
	private float xEscCuerpoFlechaInicial;
	
	public Transform cuerpoFlecha;
	public Transform cuerpoFlechaHijo;
	
	public Transform mouse;
	
	
	
	
	private float distancia;
	
	private Vector3 anguloAnterior;
	
	
	
	//Para medir los angulos
	public Transform horizontal;
	public TextMesh gradosNumero;
	public TextMesh fuerzaNumero;
	
	
	public PesonajeSeguirMira(){
	
		
	}
	
	void Start(){
		myTransform = transform;
		xPuntaFlechaInicial = puntaFlecha.localPosition.x;
		xCuerpoFlechaInicial = cuerpoFlecha.localPosition.x;
		xEscCuerpoFlechaInicial = cuerpoFlechaHijo.localScale.x;


		controladorMira = ((MouseMira)GameObject.FindObjectOfType(typeof(MouseMira))).transform;
		
	}
	
	void Update () {
		if (NivelController.instance.flechaActivada){
			anguloAnterior = myTransform.localEulerAngles;
			myTransform.LookAt(controladorMira);
			// A pitch between 20 and 305 degrees, or a yaw above 100, reverts to the last frame's
			// angles.
			myTransform.localEulerAngles = ((myTransform.localEulerAngles.x > 20f && myTransform.localEulerAngles.x < 305f) ||
									  myTransform.localEulerAngles.y > 100)? anguloAnterior : myTransform.localEulerAngles;
			
			
			// Pitch is shown negated below 180 and as 360 minus it above, so 330 reads 30.
			gradosNumero.text = myTransform.localEulerAngles.x  < 180f ? 
							(myTransform.localEulerAngles.x == 0? "00.00": (myTransform.localEulerAngles.x * -1f).ToString("##.##")) 
							: ((myTransform.localEulerAngles.x - 360f)*-1f).ToString("##.##");
			// This uses last frame's distance, which is updated below; a distance of 2 reads 54 %.
			fuerzaNumero.text = (distancia * 100f/3.7f).ToString("###") + " %";
			
			
			
			
			distancia = Vector3.Distance(capitan.position, mouse.position);
			// The distance is kept between 1 and 3.7, and forced to 1 when capitan is right of the
			// mouse.
			distancia = (distancia >1f && distancia < 3.7f) ? distancia : (distancia < 1f ? 1f : 3.7f);
			distancia = capitan.position.x > mouse.position.x ? 1f : distancia;
			puntaFlecha.localPosition = new Vector3 (xPuntaFlechaInicial * 0.75f + distancia , puntaFlecha.localPosition.y, puntaFlecha.localPosition.z );
			
			cuerpoFlecha.localPosition = new Vector3 ( xCuerpoFlechaInicial*0.75f + 0.15f + distancia / 1.7f, 
				puntaFlecha.localPosition.y, puntaFlecha.localPosition.z );
			cuerpoFlechaHijo.localScale = new Vector3(xEscCuerpoFlechaInicial * (distancia*1.85f),  cuerpoFlechaHijo.localScale.y , cuerpoFlechaHijo.localScale.z );
			
			
			// Force runs from 850 at distance 1 to 3145 at 3.7.
			fluid.emitters[0].forceMultiplier =850 * distancia ;
		}
	}
}
