/*
 * Handles per-frame input for aiming, zooming and panning, based on NivelController's camera
 * state. It also watches the first fluid emitter to move the camera from following a shot to
 * waiting. The actual shot is fired in the fluid's OnPostSolve callback when the press is released
 * with the arrow active. Level 6 also keeps the camera's x inside limits worked out from the
 * background's size.
 */
using UnityEngine;
using BrireTix.Fluvio;

public class ControladorTouch : MonoBehaviour {	
	
	int layerCapitan = 2;
	int layerZoom = 1024;
	
	private bool disparando = false;
	private bool paneo;
	
	public Fluid fluidInspector;
	/// <summary>
	/// Static copy of the inspector fluid; Awake fills it before OnEnable subscribes to it, and
	/// OnDisable unsubscribes and clears it.
	/// </summary>
	public static Fluid fluid1;
	
	public GameObject flecha;		
	public GameObject informacion;

	private int zero; 
	private int contadorDestruccion;
	
	
	private Vector3 posx;
	private Transform barritaZoom;	
	private Camera guiCamara;
	private MovimientosCamara movCamara;
	
	private FluidParticle[] particles;

    public MeshRenderer backG;
    public static Vector3 vertice;
    private bool sleep;
    public static float yVar;

    public static Vector3 limInfer;
    public static Vector3 limSuper;

    private void Limites()
    {
        // World-space size of the main camera's view, measured between the viewport corners at
        // depth 1.
        Vector3 limiteCamara = (Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 1)) - Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 1)));
        // Background size minus view size; half of it on each side of the background centre gives
        // the range of camera centres that keep the view on the background. For example, a
        // background 30 wide with a view 16 wide allows centre ± 7.
        Vector3 limites = backG.renderer.bounds.size - limiteCamara;

        limInfer = backG.renderer.bounds.center - limites / 2;
        limSuper = backG.renderer.bounds.center + limites / 2;
    }

	void Awake() {
		barritaZoom = GameObject.Find("Bar").transform;
		fluid1 = fluidInspector;
		guiCamara = GameObject.Find("GUICamera").GetComponent<Camera>();
	}

	// Use this for initialization
	void Start () 
	{   
		movCamara = FindObjectOfType(typeof(MovimientosCamara)) as MovimientosCamara;
        vertice = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - backG.renderer.bounds.max;

        if (GameController.instance.nivelEscogido == 6)
        {
            Limites();
            Camera.main.transform.position = new Vector3(Mathf.Clamp(Camera.main.transform.position.x, limInfer.x, limSuper.x), Camera.main.transform.position.y, Camera.main.transform.position.z);
        }
	}	
	
	public void Sleep()
    {
        // Sets a flag so the next OnPostSolve returns at once and does nothing.
        sleep = true;
    }
	
	void OnEnable()
    {
        fluid1.OnPostSolve += OnPostSolve;
    }

     void OnDisable()
    {
        fluid1.OnPostSolve -= OnPostSolve;
        fluid1 = null;
    }
	
	// Update is called once per frame
	void Update () 
	{   
        yVar = 7.9f - vertice.x;
        if (GameController.instance.nivelEscogido == 6)
        {
            Limites();
        }

        // Once the emitter has any particles, a shot is in flight; when the count drops back to
        // zero while the camera is following, the camera is set to wait with tiempoDeEspera 60.
        if( fluid1.emitters[0].particleCount > 0) {
            disparando = true;
        }
        if(fluid1.emitters[0].particleCount == 0 && NivelController.instance.estadoCamara == NivelController.EstadoCamara.SIGUIENDO && disparando) {
            MovimientosCamara.tiempoDeEspera = 60;
            if (GameController.instance.nivelEscogido == 6)
            {
                Camera.main.transform.position = new Vector3(Mathf.Clamp(Camera.main.transform.position.x, limInfer.x, limSuper.x), Camera.main.transform.position.y, Camera.main.transform.position.z);
            }
            NivelController.instance.estadoCamara = NivelController.EstadoCamara.ESPERANDO;
            disparando = false;
        }
        
				// Aiming and panning are only read in the LISTO state; in any other state only the
				// zoom bar answers input.
				if(NivelController.instance.estadoCamara == NivelController.EstadoCamara.LISTO) 
				{			
                    Ray ray = Camera.mainCamera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, zero));
					Ray ray2 = GameObject.Find("GUICamera").camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, zero));
					RaycastHit hit = new RaycastHit();					
				    RaycastHit hit2 = new RaycastHit();
					// The branches form a priority chain: a hit on the capitan layer wins over the
					// zoom bar, which wins over panning.
					if (Physics.Raycast(ray,out hit, 100000, layerCapitan))
					{
						 Debug.DrawLine(ray.origin, hit.point, Color.green);
						
						// A press on the target with tanques left turns the arrow and information
						// on; OnPostSolve completes the shot on release.
						if( Input.GetMouseButtonDown(0) && NivelController.instance.tanques > 0 ) {   
					                              
							NivelController.instance.flechaActivada = true; 
							flecha.SetActive(true);					
							informacion.SetActive(true);
							contadorDestruccion = 0;
						}
					}
					
					else if(Input.GetMouseButton(0) && Physics.Raycast(ray2, out hit, 100000, layerZoom) && NivelController.instance.puedeZoom) {
						
						Debug.DrawRay(ray.origin, ray.direction * 5000, Color.green);
						
						posx = guiCamara.ScreenToWorldPoint(Input.mousePosition);
					    // The bar's x is kept in [10.3, 11.8]; the size formula below maps 11.8 to
					    // orthographic size 4 and 10.3 to 8, since 1.5 * 2.6666667 = 4.
					    barritaZoom.position = new Vector3(Mathf.Clamp(posx.x, 10.3f, 11.8f), barritaZoom.position.y, barritaZoom.position.z);
                        if (GameController.instance.nivelEscogido == 6)
                        {
                            // On level 6, the factor makes the far end of the bar (10.3) reach
                            // size yVar rather than 8.
                            float factor = (yVar - 4) / 1.5f;
                            Camera.main.orthographicSize = 4 + (-barritaZoom.position.x + 11.8f) * factor;
                        }
                        else
                        {
                            Camera.main.orthographicSize = 4 + (-barritaZoom.position.x + 11.8f) * 2.6666667f;
                        }
                    }
					else if(Physics.Raycast(ray2, out hit2, 100000))
					{
						// Panning starts only on a fresh press that is not on the Zoom layer and
						// only while no shot is in flight; it lasts until the button is released.
						if (Input.GetMouseButtonDown(0) && disparando == false && paneo == false && hit2.collider.gameObject.layer != LayerMask.NameToLayer("Zoom")) 
						{
							paneo = true;
						}
						if (paneo) 
						{
                            if (GameController.instance.nivelEscogido == 6)
                            {
                                // The camera moves against the drag at 0.125 world units per pixel
                                // of touch movement, so dragging right moves the view left.
                                Camera.main.transform.Translate(Vector3.right * -Input.touches[0].deltaPosition.x * 0.125f);
                                Camera.main.transform.position = new Vector3(Mathf.Clamp(Camera.main.transform.position.x, limInfer.x, limSuper.x), Camera.main.transform.position.y, Camera.main.transform.position.z);
                            }
                            else
                            {
                                Camera.main.transform.Translate(Vector3.right * -Input.touches[0].deltaPosition.x * 0.125f);
                            }
						}
						if (Input.GetMouseButtonUp(0)) 
						{
							paneo = false;
						}
					}
				}
				else
                {
                    Ray ray = GameObject.Find("GUICamera").camera.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, zero));
				    RaycastHit hit = new RaycastHit();
					
					if(Input.GetMouseButton(0) && Physics.Raycast(ray, out hit, 100000, layerZoom))
					{
						posx = guiCamara.ScreenToWorldPoint(Input.mousePosition);
						barritaZoom.position = new Vector3(Mathf.Clamp(posx.x, 10.3f, 11.8f), barritaZoom.position.y, barritaZoom.position.z);
                        if (GameController.instance.nivelEscogido == 6)
                        {
                            float factor = (yVar - 4) / 1.5f;
                            Camera.main.orthographicSize = 4 + (-barritaZoom.position.x + 11.8f) * factor;
                        }
                        else
                        {
                            Camera.main.orthographicSize = 4 + (-barritaZoom.position.x + 11.8f) * 2.6666667f;      
                        }
                        // The camera's x limits depend on the orthographic size, so they are
                        // recalculated after each zoom change.
                        movCamara.CalcularLimitesX();
					}
			}	
			// Runs every frame so the bar follows the current orthographic size, even when the
			// size was changed elsewhere.
			chCamTra();
			Camera.main.GetComponent<MovimientosCamara>().CalcularLimitesX();
	}

    private void chCamTra()
    {
        if (GameController.instance.nivelEscogido == 6)
        {
            // Inverse of the level 6 zoom mapping: a size of 4 puts the bar at 11.8, and a size of
            // yVar puts it at 10.3.
            barritaZoom.position = new Vector3(-((Camera.main.orthographicSize - 4) * 1.5f / (yVar - 4) - 11.8f), barritaZoom.position.y, barritaZoom.position.z);
        }
        else
        {
            // Inverse of the standard mapping, since 3/8 = 1 / 2.6666667; a size of 6 puts the bar
            // at 11.8 - 0.75 = 11.05.
            barritaZoom.position = new Vector3(-((Camera.main.orthographicSize - 4) * 3 / 8 - 11.8f), barritaZoom.position.y, barritaZoom.position.z);
        }
    }
	
	    // This is a callback
    private void OnPostSolve(FluvioTimeStep timeStep)
    {
        // A single skip: the flag is cleared here, so only one solve is dropped for each call to
        // Sleep.
        if (sleep)
        {
            sleep = false;
			
            return;
        }

        fluid1.GetParticles(ref particles);
        
		// Releasing the press while the arrow is active fires the shot: the camera starts
		// following, emission is turned on, one tank is used, and the arrow and information are
		// hidden.
		if(NivelController.instance.flechaActivada && Input.GetMouseButtonUp(0)) 
		{		
            NivelController.instance.estadoCamara = NivelController.EstadoCamara.SIGUIENDO;
            if (GameController.instance.nivelEscogido == 6)
            {
                Camera.main.transform.position = new Vector3(Mathf.Clamp(Camera.main.transform.position.x, limInfer.x, limSuper.x), Camera.main.transform.position.y, Camera.main.transform.position.z);
            }
            fluid1.emitters[0].emit = true;       
			NivelController.instance.tanquesActuales--;
			NivelController.instance.flechaActivada = false;			
			flecha.SetActive(false);
			informacion.SetActive(false);
		}
    }
	
	/// <summary>
	/// Uses the standard bar-to-size mapping without the level 6 factor and without recalculating
	/// the camera limits.
	/// </summary>
	public void MoveBarrita() 
	{
		posx = guiCamara.ScreenToWorldPoint(Input.mousePosition);
		barritaZoom.position = new Vector3(Mathf.Clamp(posx.x, 10.3f, 11.8f), barritaZoom.position.y, barritaZoom.position.z);
        Camera.main.orthographicSize = 4 + (-barritaZoom.position.x + 11.8f) * 2.6666667f;           
    }
}
