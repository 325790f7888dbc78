using UnityEngine;

[RequireComponent(typeof(AudioSource))]

public class BacteriaNumero : MonoBehaviour {
	
	public bool saltar;
	
	//Variable para almacenar el numero que representa la bacteria
	public int numero;
	
	//Variable para almacenar el indice de la bacteria
	public int indice;
	
	//Variable para definir la posición en X hasta donde avanzará la bacteria
	public float stopAt;
	
	//variables para posicion
	private float posX;	
	private float posY;	
	private float tParam;
	
	public AudioClip sonido;
	
	//-------Variables para definir los delegados
	private delegate void DelegateBacteria();
	private DelegateBacteria BDelegate;
	
	private Vector3 initialScale; 
	private Vector3 lastScale; 
	private Vector3 originalScale; 
	
	//Booleano para definir si es clickeable o no
	public bool clickable;
	
	//Booleano para confirmar que el sonido solo se ejecute una sola vez cuando la bacteria
	//aparece
	private bool playClip = true;
	
	// Use this for initialization
	void Start () {
		originalScale = transform.localScale;
		// Three scales are kept: the hover scale, 90% of it as rest, and 75% of the rest (67.5% of
		// the original) as the starting size.
		initialScale = transform.localScale*0.9f;
		lastScale = initialScale*0.75f;
		
		transform.localScale = lastScale;
		// Hops go on from wherever the object is, such as where ControladorJuego releases it.
		posX = transform.position.x;
		posY = transform.position.y;
		saltar = false;
	}

	// Update is called once per frame
	void Update () {
		// Saltar removes itself after one step, so it is re-added every frame while hopping.
		if (saltar == true) {
			BDelegate += Saltar;
		}
		// Hopping continues until x passes stopAt. Growth is allowed only below x=7.
		if (transform.position.x > stopAt) {
			saltar = false;
			if (transform.position.x < 7) {
				if (transform.localScale.x < initialScale.x) {
					clickable = true;
					BDelegate += Crecer;
				}
			}
		}
		else {
			saltar = true;
		}
		
		// Objects past x=15 are destroyed. A click sets stopAt to 20 so everything hops off
		// screen.
		if (transform.position.x > 15) {
			Destroy(gameObject);
		}
		
		
		if (BDelegate != null) {
			BDelegate();
		}
	}

	void Saltar() {
		posX = transform.position.x + 0.05f;
		// This is a sine hop with a period of one unit of x, advanced 0.05 per frame.
		posY += Mathf.Sin(2 * Mathf.PI * posX)*0.07f;
		transform.position = new Vector3(posX,posY,-9);
		BDelegate -= Saltar;
	}
	
	void Crecer() {
		tParam += Time.deltaTime;
		// tParam accumulates and is never reset, so growth from the small to the rest scale takes
		// about one second of frames spent below the rest scale.
		transform.localScale = new Vector3(Mathf.Lerp(lastScale.x,initialScale.x,tParam),Mathf.Lerp(lastScale.y,initialScale.y,tParam),Mathf.Lerp(lastScale.z,initialScale.z,tParam));
		BDelegate -= Crecer;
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
			// Freezes every instance with a single click and sends all of them off screen, so only
			// one answer is ever sent.
			stopAt = 20;
			//Para las demás bacterias
			BacteriaNumero[] burbujas = FindObjectsOfType(typeof(BacteriaNumero)) as BacteriaNumero[];
	
			//Se desactiva el isClickable para evitar un doble click en varias bacterias
			clickable = false;
			
			foreach (BacteriaNumero boton in burbujas) {
				boton.stopAt = 20;
				boton.clickable = false;
			}
		
			//Se comprueba su numero en ControladorJuego
			ControladorJuego.instance.CheckAnswer(numero);
		}
	}
}
