/*
 * Runs a picture-matching round: a title and the captain slide in, then a balloon, a sign showing
 * one bacteria sprite, and five shuffled bacteria at fixed positions. Frame steps are chained
 * through VDelegate, which Update calls, with each step adding its successor and removing itself.
 * CheckAnswer compares the chosen value, triggers the captain's phrase through ControladorBoca,
 * and starts NuevoJuego. Two right answers end the game and load the next level.
 */
using System;
using UnityEngine;
using System.Collections;

public class ControladorVisual : MonoBehaviour {
	
	private static ControladorVisual s_Instance = null;
 	
	public static ControladorVisual instance {
		get {
			if(s_Instance==null) {
				// The instance is looked up lazily once and cached in s_Instance.
				s_Instance = FindObjectOfType(typeof(ControladorVisual)) as ControladorVisual;
			}
			return s_Instance;
		}
	}
	
	public AnimationXMLComponentEnhanced bacteriaPrefab, letreroPrefab;
	
	private AnimationXMLComponentEnhanced letrero;
	
	public Transform tituloPrefab, capitanPrefab, globoPrefab, correctoPrefab;
	private Transform titulo, capitan, globo;
	
	private AnimationXMLComponentEnhanced[] bacteriasMostradasAnim = new AnimationXMLComponentEnhanced[5];
	
	public Transform[] correctoOff = new Transform[2];
	private Transform[] correcto = new Transform[2];
	
	private ControladorVisualDelegate VDelegate;
	
	/// <summary>
	/// These five positions match the five displayed slots by index.
	/// </summary>
	Vector3[] posicionesBacterias = new Vector3[5]
	{
		new Vector3(-6.7f,3,-14),new Vector3(0,3,-14),new Vector3(5.6f,3.5f,-14),new Vector3(-5.5f,0,-14),new Vector3(-1.5f,-0.1f,-14)
	};
	
	private int[] bacterias = new int[9];
	/// <summary>
	/// A 0 in bacteriasRevueltas means the slot is still free during the shuffle.
	/// </summary>
	private int[] bacteriasRevueltas = new int[9];
	
	private float tParam;
	
	private int numRndm, aciertosTotal;
	
	public int bacteriaPreguntada;
	
	public bool right;
	
	public AudioClip[] sonidos = new AudioClip[5];
	
	delegate void ControladorVisualDelegate();

	void Start () {
		
		aciertosTotal = 0;
		
		for(int a = 0; a < 9; a ++)
		{
			bacterias[a] = a+1;
		}
		
		titulo = (Transform) Instantiate(tituloPrefab,new Vector3(-20,5,-9),tituloPrefab.rotation);
		
		capitan = (Transform) Instantiate(capitanPrefab,new Vector3(-9,10,-10),capitanPrefab.rotation);
		
		VDelegate += MoverTitulo;
	}
	
	void Update () {
		if(VDelegate != null)VDelegate();
	}
	
	void MoverTitulo()
	{
		tParam+=Time.deltaTime;
		// The title reaches x=0 after about one second because Lerp clamps t at 1.
		titulo.transform.position = new Vector3(Mathf.Lerp(-20,0,tParam),5,-9);
		if(titulo.position.x >= 0)
		{
			tParam=0;
			VDelegate += MoverCapitan;
			AudioSource.PlayClipAtPoint(sonidos[2],transform.position);
			VDelegate -= MoverTitulo;
		}
	}
	
	void MoverCapitan()
	{
		tParam+=Time.deltaTime*2;
		capitan.position = new Vector3(Mathf.Lerp(-9,2,tParam),Mathf.Lerp(10,-1.5f,tParam),-10);
		// At twice the rate, the move from (-9,10) to (2,-1.5) takes about half a second.
		if(capitan.position.x >= 2)
		{
			StartCoroutine("Globo");
			VDelegate -= MoverCapitan;
		}
	}
	
	IEnumerator Globo()
	{
		yield return new WaitForSeconds(0.3f);
		// CrearBacterias is run by the next Update, and it unsubscribes after one call.
		VDelegate += CrearBacterias;
	}
	
	public void CrearBacterias()
	{
		globo = (Transform) Instantiate(globoPrefab,new Vector3(4.5f,1.2f,-10),globoPrefab.rotation);

		for(int a = 0; a < bacteriasRevueltas.Length; a++)
		{
			numRndm = UnityEngine.Random.Range(0,bacterias.Length);
			
			// The loop redraws until it finds an empty slot, so it needs the array cleared
			// beforehand.
			while(bacteriasRevueltas[numRndm] != 0)
			{
				numRndm = UnityEngine.Random.Range(0,bacterias.Length);
			}
			
			bacteriasRevueltas[numRndm]=bacterias[a];
		}
		
		// The asked value comes from slots 0-4, the ones drawn on screen.
		bacteriaPreguntada = bacteriasRevueltas[UnityEngine.Random.Range(0,bacteriasMostradasAnim.Length)];
		
		letrero = (AnimationXMLComponentEnhanced)Instantiate(letreroPrefab,letreroPrefab.transform.position,letreroPrefab.transform.rotation);
		letrero.ShowFrame("spriteBacteria"+bacteriaPreguntada.ToString(),0);
		
		for(int a = 0; a < bacteriasMostradasAnim.Length; a++)
		{
			bacteriasMostradasAnim[a]=(AnimationXMLComponentEnhanced) Instantiate(bacteriaPrefab,posicionesBacterias[a],bacteriaPrefab.transform.rotation);
			bacteriasMostradasAnim[a].ShowFrame("spriteBacteria"+bacteriasRevueltas[a].ToString(),0);
			
			// numero is the value that the Bacterias component holds for this sprite, and it
			// matches the frame shown.
			bacteriasMostradasAnim[a].GetComponent<Bacterias>().numero = bacteriasRevueltas[a];
		}
		
		VDelegate -= CrearBacterias;
	}
	
	public void CheckAnswer(int bacteriaSelected)
	{
		Destroy(globo.gameObject);
		Destroy(letrero.gameObject);
		
		// A match sets correcto so the captain picks from the first phrase group; otherwise
		// correcto is false and the captain picks from the second group.
		if(bacteriaSelected == bacteriaPreguntada)
		{
			capitan.GetComponent<ControladorBoca>().correcto = true;
			capitan.GetComponent<ControladorBoca>().decirFrase = true;
			right = true;
			aciertosTotal++;
			AudioSource.PlayClipAtPoint(sonidos[0],transform.position);
			StartCoroutine("NuevoJuego");
			print("Correcto");
		}
		else
		{
			capitan.GetComponent<ControladorBoca>().correcto = false;
			capitan.GetComponent<ControladorBoca>().decirFrase = true;
			right = false;
			AudioSource.PlayClipAtPoint(sonidos[1],transform.position);
			StartCoroutine("NuevoJuego");
			print("Incorrecto");
		}
	}
	
	IEnumerator NuevoJuego()
	{
		
		if(right)
		{
			// The first right answer uses slot 0 and the second uses slot 1.
			correcto[aciertosTotal-1] = (Transform) Instantiate(correctoPrefab,correctoPrefab.position,correctoPrefab.rotation);
			
			correcto[aciertosTotal-1].GetComponent<Correcto>().correctoOff = correctoOff[aciertosTotal-1];
			correcto[aciertosTotal-1].GetComponent<Correcto>().indice = aciertosTotal-1;
			correcto[aciertosTotal-1].GetComponent<Correcto>().moverInicio = true;
			
		}
		
		// The pause lets the phrase and the check mark's move finish before the board is rebuilt.
		yield return new WaitForSeconds(4);
		
		for(int a = 0; a < bacteriasRevueltas.Length; a++)
		{
			// The arrays must return to all zeros, or the next shuffle loops forever.
			bacteriasRevueltas[a] = 0;
		}
		
		if(aciertosTotal < 2) CrearBacterias();
		
		if(aciertosTotal >= 2)
		{
			VDelegate += SacarCapitan;
			
			AudioSource.PlayClipAtPoint(sonidos[3],transform.position);
			
			for(int a = 0; a < correcto.Length; a++)
			{
				correctoOff[a].renderer.enabled = false;
				correcto[a].GetComponent<Correcto>().moverInicio = false;
				// The exit move starts from t=0 because tParam is reset here.
				correcto[a].GetComponent<Correcto>().tParam = 0;
				correcto[a].GetComponent<Correcto>().moverSalir = true;
			}
			
			StartCoroutine("PlayCheers");
		}
		
	}
	
	IEnumerator PlayCheers()
	{
		// Cheers play 1.5 s after the finish, and FinDelJuego runs 2.5 s after that.
		yield return new WaitForSeconds(1.5f);
		AudioSource.PlayClipAtPoint(sonidos[4],new Vector3(0,1,-17));
		yield return new WaitForSeconds(2.5f);
		FinDelJuego();
	}
	
	void SacarCapitan()
	{
		capitan.Translate(Vector3.right*Time.deltaTime*20);
		if(capitan.position.x > 20)
		{
			VDelegate -= SacarCapitan;
			Destroy(capitan.gameObject);
		}
	}
	
	void FinDelJuego()
	{
		StartCoroutine(CargarJuego());
	}
	
	IEnumerator CargarJuego()
	{
		yield return new WaitForSeconds(4);
		// The level index is the stored UltimoNivel plus one, or 1 if the key is missing.
		Application.LoadLevel("Nivel-" + (PlayerPrefs.GetInt("UltimoNivel")+1).ToString());
	}
	
}
