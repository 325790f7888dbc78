using UnityEngine;

[RequireComponent (typeof (AudioSource))]

public class Bacterias : MonoBehaviour {
	
	private int signo;
	private int mult;
	
	//Variable para almacenar el numero que representa la bacteria
	public int numero;
	
	//variables para posicion y movimiento de bacterias
	public float angulo;	//Angulo en radianes
	public float radio;		//Radio respecto al Circulo
	public float vel;		//Velocidad del radMov
	
	//Boolean para sentido de la animacion
	private bool degrow;
	
	//variables para crear centro de movimiento del biociclo más alla del centro de la bacteria
	private float centroX;
	private float centroY;
	private float tParam;
	
	//Declarando Plugin de sonido
	public AudioClip sonido;
	
	private Vector3 initialScale; 
	private Vector3 originalScale; 
	
	//-------Variables para definir los delegados
	private delegate void DelegateBacteria();
	private DelegateBacteria BacteriaDelegate;
	
	//Booleano para definir si es clickeable o no
	public bool clickable;
	
	//Booleano para confirmar que el sonido solo se ejecute una sola vez cuando la bacteria
	//aparece
	private bool playClip = true;
	
	//Use this for initialization
	void Start () {
		degrow = false;
		
		tParam = 0;	
		angulo = 0.0f;	//angulo de posicion inicial
		//Genera number aleatorio para determinar la velocidad de movimiento dentro del radio
		vel = Random.Range(0.01f, 0.03f);	
		//Genera un number aleatorio para determinar el radio hasta donde alcanzará la bacteria
		//respecto a su centro		
		radio = Random.Range(0.05f, 0.1f);
		originalScale = transform.localScale;
		initialScale = transform.localScale*0.9f;
		transform.localScale = initialScale;
		
		//posiciones de centro de movimiento del circulo visios de la bacteria
		centroX = transform.position.x;
		centroY = transform.position.y;
		
		clickable=true;
		
		//En Start se delcara el movimiento para que no se esté sobrecargando el Update
		BacteriaDelegate += MoverBacteria;
		
		signo = Random.Range( 0, 2 );
		// The orbit direction is chosen once: a mult of 1 or -1 sets clockwise or
		// counterclockwise.
		if ( signo == 0 ) {
			mult = 1;
		}
		else {
			mult = -1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Shrinking aims at -0.5, so the scale crosses 0 and the object is destroyed the frame
		// after.
		if (transform.localScale.x <= 0) {
			Destroy(gameObject);
		}
		//Ejecutando los delegados
		if (BacteriaDelegate != null) {
			BacteriaDelegate();
		}
		
		// Decrecer removes itself after each step and is re-added here every frame once degrow is
		// set.
		if (degrow == true) {
			BacteriaDelegate += Decrecer;
		}
	}

	//Método para ejecutar el movimiento circular en Bacteria
	void MoverBacteria() {
		//Calculando su movimiento circular en X y en Y
		transform.position = new Vector3(centroX + Mathf.Sin(2*Mathf.PI*angulo)*radio, centroY + Mathf.Cos(2*Mathf.PI*angulo)*radio, -9);
		
		//aplicando velocidad para el cambio de angulo en relacion al tiempo
		signo = Random.Range( 0, 2 );
		angulo+= vel*mult;
	}
	
	void Decrecer() {
		tParam += Time.deltaTime;
		// This lerp reaches 0 at about two thirds of its one-second span, when tParam is about
		// 0.64 for a rest scale of 0.9.
		transform.localScale = new Vector3(Mathf.Lerp(initialScale.x,-0.5f,tParam),Mathf.Lerp(initialScale.y,-0.5f,tParam),Mathf.Lerp(initialScale.z,-0.5f,tParam));
		BacteriaDelegate -= Decrecer;
	}
	
	// when mouse pointer is over collider
	void OnMouseOver () {
		if (clickable) {
			//Cambia la escalar para la animacion de isClickable mientras el cursor del usuario está sobre la bacteria
			transform.localScale = originalScale;
			
			//Si el boolean es true, ejecuta el sonido
			if (playClip == true) {
				playClip = false;
				AudioSource.PlayClipAtPoint(sonido,new Vector3(0,1,-17));
			}
		}
	}
	
	// when mouse stops pointing at object.
	void OnMouseExit () {
		if (clickable) {
			//Vuelve a poner la bacteria en su escala inicial cuando el cursor pasa por encima de ella.
			playClip = true;
			transform.localScale = initialScale;
		}
	}
	
	// on click.
	void OnMouseUpAsButton () {
		if (clickable) {
			//Para las demás bacterias
			Bacterias[] burbujas = FindObjectsOfType(typeof(Bacterias)) as Bacterias[];
	
			//Se desactiva el isClickable para evitar un doble click en varias bacterias
			clickable = false;
			// Every instance starts shrinking and stops taking clicks, so only one answer is ever
			// checked.
			degrow = true;
			
			foreach (Bacterias boton in burbujas) {
				boton.degrow = true;
				boton.clickable = false;
			}
		
			//Se comprueba su numero en ControladorVisual
			ControladorVisual.instance.CheckAnswer(numero);
		}
	}
}
