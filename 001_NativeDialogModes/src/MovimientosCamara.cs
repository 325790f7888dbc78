using UnityEngine;
using BrireTix.Fluvio;

/// <summary>
/// On a level's main camera (orthographic), in a scene with NivelController and ControladorTouch
/// (its backG and fluid1). Moves NivelController.estadoCamara forward: INICIANDO to LISTO; SIGUIENDO
/// follows the shot's particles within the x limits; ESPERANDO counts tiempoDeEspera frames, then
/// siguienteEstadoCamara; REGRESANDO goes back to the start position, then LISTO; INSTRUCCIONES
/// ends with a tap on `cerrar`, whose Collider a ray through this camera at the tap must meet.
/// </summary>
public class MovimientosCamara : MonoBehaviour {
	//Frames que espera antes de regresar
	public static int tiempoDeEspera;
	
	private Vector3 posicionInicial;
	private float limiteIzquierdo, limiteDerecho;
	private FluidParticle[] particulas;
	
	void Start () {
		posicionInicial = transform.position;
	}
	
	// Limits for the camera's x so that its view stays on ControladorTouch's background; a view
	// wider than the background stays at its centre. ControladorTouch calls it every frame.
	public void CalcularLimitesX () {
		Renderer fondo = ((ControladorTouch)FindObjectOfType(typeof(ControladorTouch))).backG;
		float mitadVista = camera.orthographicSize * Screen.width / Screen.height;
		limiteIzquierdo = Mathf.Min(fondo.bounds.min.x + mitadVista, fondo.bounds.center.x);
		limiteDerecho = Mathf.Max(fondo.bounds.max.x - mitadVista, fondo.bounds.center.x);
	}
	
	void Update () {
		NivelController nivel = NivelController.instance;
		switch (nivel.estadoCamara) {
			case NivelController.EstadoCamara.INICIANDO:
				nivel.estadoCamara = NivelController.EstadoCamara.LISTO;
				break;
			case NivelController.EstadoCamara.SIGUIENDO:
				// Sigue el promedio en x de las particulas del disparo
				ControladorTouch.fluid1.GetParticles(ref particulas);
				float suma = 0;
				foreach (FluidParticle particula in particulas)
					suma += particula.position.x;
				if (particulas.Length > 0) {
					float x = Mathf.Lerp(transform.position.x, Mathf.Clamp(suma / particulas.Length, limiteIzquierdo, limiteDerecho), 0.1f);
					transform.position = new Vector3(x, transform.position.y, transform.position.z);
				}
				break;
			case NivelController.EstadoCamara.ESPERANDO:
				if (--tiempoDeEspera <= 0)
					nivel.estadoCamara = nivel.siguienteEstadoCamara;
				break;
			case NivelController.EstadoCamara.REGRESANDO:
				transform.position = Vector3.Lerp(transform.position, posicionInicial, 0.1f);
				if (Vector3.Distance(transform.position, posicionInicial) < 0.01f) {
					transform.position = posicionInicial;
					nivel.estadoCamara = NivelController.EstadoCamara.LISTO;
				}
				break;
			case NivelController.EstadoCamara.INSTRUCCIONES:
				RaycastHit hit;
				if (Input.GetMouseButtonUp(0) && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100000)
					&& hit.collider == nivel.cerrar.GetComponent<Collider>()) {
					nivel.cuadroInstrucciones.SetActive(false);
					nivel.cerrar.enabled = false;
					hit.collider.enabled = false;
					nivel.estadoCamara = NivelController.EstadoCamara.LISTO;
				}
				break;
		}
	}
}
