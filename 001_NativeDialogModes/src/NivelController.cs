/*
 * Runs one level's end as a frame-counted state machine in Update, reached through a static
 * instance. During play it checks kills against the level's target and the tanks left. Meeting the
 * target starts a tank count worth 1000 points per tank, then a time bonus and a saved score.
 * Running out of tanks first shows the lose box instead. After a win the score counts up, soaps
 * are awarded one by one with the best count saved in PlayerPrefs, and then the final buttons and
 * feed posts appear.
 */
using UnityEngine;


public class NivelController : MonoBehaviour {
	/// <summary>
	/// Set in Awake and cleared in OnApplicationQuit, so the last controller to wake is the one
	/// returned.
	/// </summary>
	private static NivelController m_instance = null;
	public static NivelController instance {
		get {
			return m_instance;
		}
	}

	//Cantidad de Bacterias que se deben matar para cada nivel
	[System.NonSerialized][HideInInspector]
	public int[] bacteriasPorNiveles = {5,4,7,6,7,7};
	
	//Cantidad de Bacterias que se mataron
	[HideInInspector]
	public int bacteriasMuertas = 0;
	//Cantidad de Tanques de Jabon
	[HideInInspector]
	public int tanques = 5 ;
	
	/// <summary>
	/// Update compares this with tanques, the last value it has seen; during the end count only
	/// this one drops, down to -1, so tanques keeps the count PonerRecordJabones checks.
	/// </summary>
	[HideInInspector]
	public int tanquesActuales = 5 ;
	
	//Jabones que se ponen de menor a mayor puntaje
	public GameObject[] jabones = new GameObject[3];
	private int incrementoPuntos = 1; // incrementar los puntos de a 1;
	private int cadaCuantosFramesPuntos = 2; //cuantos frames espera para incrementar los ptuntos
	private int numeroDeNiveles = 6; //total de niveles que tiene el juego
	
	/// <summary>
	/// Frames waited after the kill target is met before tanks are counted.
	/// </summary>
	private int tiempoEsperaUltimaBacteria = 150;
	
	//cuando se le acaba los tanques
	private int tiempoEsperaUltimoTanque = 350;
	
	/// <summary>
	/// Soap n is tried when contadorJabones reaches 30 * n.
	/// </summary>
	private int tiempoEsperaEntreJabones = 30;
	//cuando se enseña los jabones
	private int contadorParaPonerJabones = 1;
	
	/// <summary>
	/// Tank n is scored when contadorTanques reaches 50 * n.
	/// </summary>
	private int tiempoEsperaEntreTanques = 50;
	
	//cuando ya contar tanques
	private int contadorParaContarTanques = 1;
	
	
	
	public bool puedeZoom = true;
	
	private int  contadorBacteria = 0;
	private int contadorTanque = 0;
	
	[HideInInspector]
	public bool juegoTerminado = false;
	[HideInInspector]
	public bool flechaActivada = false;
	
	//Puntos del Resumen
	[HideInInspector]
	public int puntosObtenidos = 0;
	private int contadorPuntosObtenidos = 0;
	
	/// <summary>
	/// Set once the win or lose box shows; it stops the kill and tank checks in Update.
	/// </summary>
	private bool puestoMensaje = false;
	private TextMesh bonus;
	
	public GameObject cartuchos;
	
	public Renderer adelante;
	public Renderer atras;
	
	public GameObject cuadro;
	public GameObject ganaste;
	public GameObject perdiste;
	
	public Renderer reload;
	public Renderer cerrar;
	
	
	public GameObject cuadroInstrucciones;
	public TextMesh textoPuntos;
	
	
	[HideInInspector]
	public EstadoCamara estadoCamara;
	[HideInInspector]
	public EstadoCamara siguienteEstadoCamara = EstadoCamara.REGRESANDO;
	
	
	public bool contarTanques = false;
	//cuando cuenta los tanques al final del nivel
	private bool gano = false;
	private bool ponerJabones = false;
	
	private int contadorJabones = 0;
	private int contadorTanques = 0;
	
	public AudioClip pointsSound;
	public AudioClip soapSound;
	
	private int pointsTimes = 0;
	
	public enum EstadoCamara{
		INICIANDO, SIGUIENDO, MOVIENDO_USUARIO, REGRESANDO, ESPERANDO, LISTO, INSTRUCCIONES
	}
	
	void Awake(){
		m_instance = this;
		// Both objects are found by name, so the scene needs a Bonusx object with a TextMesh and a
		// Cuadrox object, which starts hidden.
		bonus = GameObject.Find("Bonusx").GetComponent<TextMesh>();
		
		GameObject.Find("Cuadrox").SetActive(false);
	}
	
	void OnApplicationQuit(){
		m_instance = null;
		
	}
	void Start () {
		
		print(name);
	
		adelante.enabled = false;
		atras.enabled = false;
		reload.enabled = false;
		
		if(GameController.instance.nivelEscogido == 1)
		{
			cerrar.enabled = false;
		}
		
		
		
		
	}
	
	
	
	// Update is called once per frame
	void Update () {
	
		if (estadoCamara == EstadoCamara.LISTO){
			// The flag is stored as the bool's string form, so the instructions show once and are
			// then marked "True".
			if (PlayerPrefs.GetString(GameController.instance.INSTRUCCIONES) == false.ToString()){
				estadoCamara = EstadoCamara.INSTRUCCIONES;
				
				cuadroInstrucciones.SetActive(true);
				
				cuadroInstrucciones.GetComponent<Animation>().Play();	
				
				cerrar.enabled = true;
				cerrar.GetComponent<Collider>().enabled = true;
				
				PlayerPrefs.SetString(GameController.instance.INSTRUCCIONES, true.ToString());
				
				
				
			}
		}
		
		if (!puestoMensaje && !contarTanques){
			if (tanques != tanquesActuales){
				cartuchos.BroadcastMessage("Eliminar", SendMessageOptions.DontRequireReceiver);
				tanques = tanquesActuales;
			}
			// The target is indexed by level minus one: level 1 needs 5 kills and level 6 needs 7.
			if(bacteriasMuertas >= bacteriasPorNiveles[GameController.instance.nivelEscogido-1])
			{
				contadorBacteria++;
				if (contadorBacteria >= tiempoEsperaUltimaBacteria){
					puedeZoom = false;
					contarTanques = true;
				}
			}
			
			// The lose box comes 350 frames after tanks run out, only if kills are still short.
			if (tanquesActuales == 0){
				puedeZoom = false;
				contadorTanque++;
				if (contadorTanque >= tiempoEsperaUltimoTanque &&
					 bacteriasMuertas < bacteriasPorNiveles[GameController.instance.nivelEscogido-1]){
					PonerMensajePerder();
				}
					
			}
		}
		
		
		// After the last tank a further interval drops tanquesActuales to -1, sending the next
		// frame to the bonus branch. For example, 3 tanks score at frames 50, 100 and 150, reach
		// -1 at 200 and finish at 201.
		if (contarTanques){
			if(tanquesActuales > 0){
				contadorTanques++;
				if ( contadorTanques == tiempoEsperaEntreTanques * contadorParaContarTanques){
					cartuchos.BroadcastMessage("SumarPuntosCartucho", SendMessageOptions.DontRequireReceiver);
					
					puntosObtenidos += 1000;
					textoPuntos.text = puntosObtenidos.ToString();
					tanquesActuales--;
					contadorParaContarTanques++;
				}
			}
			else if(tanquesActuales == 0){
				contadorTanques++;
				if ( contadorTanques == tiempoEsperaEntreTanques * contadorParaContarTanques){
					tanquesActuales--;
				}
			}
			else{
				TimerScript resultado = (TimerScript)GameObject.FindObjectOfType(typeof(TimerScript));
				
				// The bonus is the floored ratio of tiempo to tiempoParaTerminar times 1000, so 30
				// of 60 gives 500.
				puntosObtenidos += Mathf.FloorToInt(resultado.tiempo*1000f/resultado.tiempoParaTerminar);
				bonus.text = "Bonus: "+ Mathf.FloorToInt(resultado.tiempo*1000f/resultado.tiempoParaTerminar);
				PlayerPrefs.SetInt(GameController.instance.SCORE_NIV+GameController.instance.nivelEscogido.ToString(),puntosObtenidos);
				print((resultado.tiempo*1000f/resultado.tiempoParaTerminar));
				
				
				
				PonerMensajeGanar();
			}
		}
		
		if(gano) {
			
			
			
			if (contadorPuntosObtenidos < puntosObtenidos){
				
				// The step is 1 below 10, 10 from 10 and 100 from 100, so the count can pass the
				// total; the else branch then sets it exactly.
				incrementoPuntos = contadorPuntosObtenidos >= 100 ? 100 :
					(contadorPuntosObtenidos >= 10 ? 10 : 1) ;
				// The count steps only on even frame numbers, and the sound is skipped on the
				// first step.
				if (Time.frameCount % cadaCuantosFramesPuntos == 0){
					contadorPuntosObtenidos += incrementoPuntos;
					GameObject.Find("Puntosx").GetComponent<TextMesh>().text = contadorPuntosObtenidos.ToString();
					
					pointsTimes++;
					if (pointsTimes > 1){
						AudioSource.PlayClipAtPoint(pointsSound, Vector3.zero, 0.35f);
					}
				}
				
			} else {
				contadorPuntosObtenidos = puntosObtenidos;
				GameObject.Find("Puntosx").GetComponent<TextMesh>().text = contadorPuntosObtenidos.ToString();
				ponerJabones = true;
				gano = false;
				
			}
			
		}
		
		if (ponerJabones){
			contadorJabones++;
			
			// A failed try calls PonerMensajeAcabar, which clears ponerJabones and ends the
			// awards.
			if (contadorJabones == tiempoEsperaEntreJabones*contadorParaPonerJabones){
				PonerRecordJabones(contadorParaPonerJabones);
				
				
			}		
		}
		
		
	}
	
	void PonerMensajePerder(){
		
		cuadro.SetActive(true);
		perdiste.SetActive(true);
		
		atras.enabled = true;
		atras.GetComponent<Collider>().enabled = true;
		
		reload.enabled = true;
		reload.GetComponent<Collider>().enabled = true;
		
		puestoMensaje = true;
		BacteriasSoundController.instance.PlayClipAtPoint(BacteriasSoundController.Action.LAUGH);
	}
	
	/// <summary>
	/// Raises NIVEL_MAX if this level is higher, ends the tank count and starts the count-up
	/// through gano.
	/// </summary>
	void PonerMensajeGanar(){
		Debug.Log("Mostrar dialogo Ganar");
		cuadro.SetActive(true);
		
		ganaste.SetActive(true);
		
		if (GameController.instance.nivelEscogido > PlayerPrefs.GetInt(GameController.instance.NIVEL_MAX))
			PlayerPrefs.SetInt(GameController.instance.NIVEL_MAX,GameController.instance.nivelEscogido);
		
		contarTanques = false;
		
		puestoMensaje = true;
		gano = true;
	}
	
	/// <summary>
	/// Enables forward except on the last level. It posts a feed on level 1 or 6, or on other
	/// levels when the third soap shows.
	/// </summary>
	void PonerMensajeAcabar(){
		if(GameController.instance.nivelEscogido!= numeroDeNiveles){
			adelante.enabled = true;
			adelante.GetComponent<Collider>().enabled = true;
		}
		
		atras.enabled = true;
		atras.GetComponent<Collider>().enabled = true;
		
		reload.enabled = true;
		reload.GetComponent<Collider>().enabled = true;
		
		ponerJabones = false;
		if(GameController.instance.nivelEscogido == 1)
		{
			print("Northwind StudioFelicidades Acabaste el Nivel 1Has terminado el nivel 1 con" + textoPuntos.text + "Puntos");
			PruebaFeed.instance.FacebookFeed("Capitan Escudo", "Antibacteria", "Has acabado el nivel 1 la aventura apenas comienza",
				"https://images.example/imagenes/Nivel1.png");
		}
		if(GameController.instance.nivelEscogido == 6)
		{
			print("Northwind StudioFelicidades Acabaste el Ultimo NivelHa terminado el nivel 6 con" + textoPuntos.text + "Puntos");
			PruebaFeed.instance.FacebookFeed("Capitan Escudo", "Antibacteria", "Felicidades has Acabado el Nivel 6",
				"https://images.example/imagenes/UltimoNivel.png");
		}
		if(jabones[2].activeSelf && GameController.instance.nivelEscogido != 1 && GameController.instance.nivelEscogido!=6)
		{
			PruebaFeed.instance.FacebookFeed("Capitan Escudo", "Antibacteria", "Has acabado el nivel "+GameController.instance.nivelEscogido + "con 3 jabones",
				"https://images.example/imagenes/TresJabones.png");
		}
		
	}
	
	/// <summary>
	/// Awards soap number record (1-based) when it exists and at least record tanks were left, or
	/// record + 1 on level 1. For example, on level 2 with 2 tanks the try for soap 3 ends the
	/// level, while on level 1 the same 2 tanks give one soap.
	/// </summary>
	void PonerRecordJabones(int record){
		
		if(record <= jabones.Length && ((tanques >= record && GameController.instance.nivelEscogido!=1)
			|| (tanques >= record+1 && GameController.instance.nivelEscogido==1))){
			jabones[record-1].SetActive(true);
			AudioSource.PlayClipAtPoint(soapSound, Vector3.zero);
			
			
			
			// ESTRELLAS_POR_NIVEL holds one digit per level at index level - 1, and the digit is
			// replaced only when beaten.
			if (record > int.Parse(PlayerPrefs.GetString(GameController.instance.ESTRELLAS_POR_NIVEL)[GameController.instance.nivelEscogido-1].ToString())){
				string s= PlayerPrefs.GetString(GameController.instance.ESTRELLAS_POR_NIVEL);
				s=s.Remove(GameController.instance.nivelEscogido-1,1);
				s=s.Insert(GameController.instance.nivelEscogido-1,record.ToString());
				
				PlayerPrefs.SetString(GameController.instance.ESTRELLAS_POR_NIVEL, s );
			}
			
			contadorParaPonerJabones++;
			
			
		} else {
			PonerMensajeAcabar();
		}
	}
}
