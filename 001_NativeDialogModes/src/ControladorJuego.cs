/*
 * Asks the player to pick a named number from four shuffled number sprites, with two right answers
 * needed to finish. Per-frame steps live in CDelegate, which Update invokes; each step adds the
 * next one and removes itself, and coroutines handle the timed waits. CheckAnswer scores a choice,
 * makes the captain's ControladorBoca speak, and starts NuevoJuego. NuevoJuego either builds
 * another round or sends the captain off and loads the next level.
 */
using System;
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(AudioSource))]
public class ControladorJuego : MonoBehaviour {
	
	private static ControladorJuego s_Instance = null;
 	
	/// <summary>
	/// The instance is found with FindObjectOfType on first access and then cached; it is null if
	/// the scene has none.
	/// </summary>
	public static ControladorJuego instance {
		get {
			if(s_Instance==null) {
				s_Instance = FindObjectOfType(typeof(ControladorJuego)) as ControladorJuego;
			}
			return s_Instance;
		}
	}
	
	public AnimationXMLComponentEnhanced numeroPrefab, letreroPrefab;
	
	public Transform tituloPrefab, capitanPrefab, globoPrefab, correctoPrefab;
	private Transform titulo, capitan, globo;
	
	public AudioClip[] sonidos = new AudioClip[6];
	
	private AnimationXMLComponentEnhanced letrero;
	
	private AnimationXMLComponentEnhanced[] numerosMostradosAnim = new AnimationXMLComponentEnhanced[4];
	
	public Transform[] correctoOff = new Transform[2];
	private Transform[] correcto = new Transform[2];
	
	private ControladorDelegate CDelegate;

	/// <summary>
	/// numeros holds 1-9, and numerosRevueltos is the shuffle target, where 0 marks an empty slot.
	/// </summary>
	private int[] numeros = new int[9];
	private int[] numerosRevueltos = new int[9];
	
	private float tParam;
	
	private int numRndm, aciertosTotal;
	
	public int numeroPreguntado;
	
	public bool right;
	
	delegate void ControladorDelegate();

	void Start () {
		
		aciertosTotal = 0;
		
		for(int a = 0; a < 9; a ++)
		{
			numeros[a] = a+1;
		}
		
		titulo = (Transform) Instantiate(tituloPrefab,new Vector3(-20,5.2f,-9),tituloPrefab.rotation);
		
		capitan = (Transform) Instantiate(capitanPrefab,new Vector3(-9,10,-10),capitanPrefab.rotation);
		
		CDelegate += MoverTitulo;
	}
	
	void Update () {
		if(CDelegate != null)CDelegate();
	}
	
	void MoverTitulo()
	{
		tParam+=Time.deltaTime;
		// Lerp clamps at 1, so after about one second x reaches exactly 0 and the check below
		// passes.
		titulo.transform.position = new Vector3(Mathf.Lerp(-20,0,tParam),5.2f,-9);
		if(titulo.position.x >= 0)
		{
			tParam=0;
			CDelegate += MoverCapitan;
			AudioSource.PlayClipAtPoint(sonidos[2],transform.position);
			// The running invocation keeps the old delegate list, so MoverCapitan first runs on
			// the next frame.
			CDelegate -= MoverTitulo;
		}
	}
	
	void MoverCapitan()
	{
		tParam+=Time.deltaTime*2;
		capitan.position = new Vector3(Mathf.Lerp(-9,2,tParam),Mathf.Lerp(10,-1.5f,tParam),-10);
		if(capitan.position.x >= 2)
		{
			StartCoroutine("Globo");
			CDelegate -= MoverCapitan;
		}
	}
	
	IEnumerator Globo()
	{
		yield return new WaitForSeconds(0.3f);
		// CrearNumeros runs on the next Update and then removes itself, so it builds a single
		// round.
		CDelegate += CrearNumeros;
	}
	
	public void CrearNumeros()
	{
		globo = (Transform) Instantiate(globoPrefab,new Vector3(4.5f,1.2f,-10),globoPrefab.rotation);

		// Each value 1-9 goes into a random empty slot; the loop only ends if every slot starts at
		// 0.
		for(int a = 0; a < numerosRevueltos.Length; a++)
		{
			numRndm = UnityEngine.Random.Range(0,numeros.Length);
			
			while(numerosRevueltos[numRndm] != 0)
			{
				numRndm = UnityEngine.Random.Range(0,numeros.Length);
			}
			
			numerosRevueltos[numRndm]=numeros[a];
		}
		
		// Only slots 0-3 are displayed, so drawing from them keeps the asked number on screen.
		numeroPreguntado = numerosRevueltos[UnityEngine.Random.Range(0,numerosMostradosAnim.Length)];
		
		letrero = (AnimationXMLComponentEnhanced)Instantiate(letreroPrefab,letreroPrefab.transform.position,letreroPrefab.transform.rotation);
		letrero.ShowFrame(numeroPreguntado.ToString(),0);
		
		capitan.GetComponent<ControladorBoca>().decirNumero = true;
		
		for(int a = 0; a < numerosMostradosAnim.Length; a++)
		{
			numerosMostradosAnim[a]=(AnimationXMLComponentEnhanced) Instantiate(numeroPrefab,new Vector3(12,3, -5),numeroPrefab.transform.rotation);
			numerosMostradosAnim[a].ShowFrame("bacteria"+numerosRevueltos[a].ToString(),0);
			numerosMostradosAnim[a].GetComponent<BacteriaNumero>().numero = numerosRevueltos[a];
			numerosMostradosAnim[a].GetComponent<BacteriaNumero>().indice = a;
			// stopAt is 6, 2, -2 and -6 for slots 0-3.
			numerosMostradosAnim[a].GetComponent<BacteriaNumero>().stopAt = 6-4*a;
		}
		
		StartCoroutine("MoverNumeros");
		
		StartCoroutine("PlayBoing");
		
		CDelegate -= CrearNumeros;
	}
	
	IEnumerator PlayBoing()
	{
			AudioSource.PlayClipAtPoint(sonidos[5],new Vector3(0,1,-17));
			yield return new WaitForSeconds(2.5f);
			AudioSource.PlayClipAtPoint(sonidos[5],new Vector3(0,1,-17));
	}
	
	IEnumerator MoverNumeros()
	{
		for(int a = 0; a < numerosMostradosAnim.Length; a++)
		{
			// Each sprite jumps from x=12 to x=-12 after a random wait of 0.8-1 s.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.8f,1));
			numerosMostradosAnim[a].transform.position = new Vector3(-12,3, -5);
		}
	}
	
	/// <summary>
	/// The balloon and the sign are destroyed either way. decirFrase makes the captain choose a
	/// phrase from the group picked by correcto.
	/// </summary>
	public void CheckAnswer(int numSelected)
	{
		Destroy(globo.gameObject);
		Destroy(letrero.gameObject);
		
		if(numSelected == numeroPreguntado)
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
			// aciertosTotal has already been incremented, so the first right answer fills slot 0
			// and the second fills slot 1, each paired with the same slot of correctoOff.
			correcto[aciertosTotal-1] = (Transform) Instantiate(correctoPrefab,correctoPrefab.position,correctoPrefab.rotation);
			
			correcto[aciertosTotal-1].GetComponent<Correcto>().correctoOff = correctoOff[aciertosTotal-1];
			correcto[aciertosTotal-1].GetComponent<Correcto>().indice = aciertosTotal-1;
			correcto[aciertosTotal-1].GetComponent<Correcto>().moverInicio = true;
			
			
		}
		
		yield return new WaitForSeconds(4);
		
		for(int a = 0; a < numerosRevueltos.Length; a++)
		{
			// Without this reset the shuffle in CrearNumeros would find no free slot and never
			// finish.
			numerosRevueltos[a] = 0;
		}
		
		if(aciertosTotal < 2) CrearNumeros();
		
		if(aciertosTotal >= 2)
		{
			// Resetting tParam lets each check mark's MoverSalir start from t=0.
			CDelegate += SacarCapitan;
			
			AudioSource.PlayClipAtPoint(sonidos[3],transform.position);
			
			for(int a = 0; a < correcto.Length; a++)
			{
				correctoOff[a].renderer.enabled = false;
				correcto[a].GetComponent<Correcto>().moverInicio = false;
				correcto[a].GetComponent<Correcto>().tParam = 0;
				correcto[a].GetComponent<Correcto>().moverSalir = true;
			}
			
			StartCoroutine("PlayCheers");
		}
		
	}
	
	IEnumerator PlayCheers()
	{
		yield return new WaitForSeconds(1.5f);
		AudioSource.PlayClipAtPoint(sonidos[4],new Vector3(0,1,-17));
		yield return new WaitForSeconds(2.5f);
		FinDelJuego();
	}
	
	void SacarCapitan()
	{
		// Translate moves the captain at 20 units per second in local space; it is destroyed once
		// past x=20.
		capitan.Translate(Vector3.right*Time.deltaTime*20);
		if(capitan.position.x > 20)
		{
			CDelegate -= SacarCapitan;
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
		// GetInt returns 0 when the key is missing, which gives "Nivel-1"; a stored 3 gives
		// "Nivel-4".
		Application.LoadLevel("Nivel-" + (PlayerPrefs.GetInt("UltimoNivel")+1).ToString());
	}
	
	
}
