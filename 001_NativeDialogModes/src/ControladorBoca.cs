/*
 * Pulses the captain's scale and plays spoken numbers and phrases, each with a matching mouth
 * animation. When another script sets decirFrase or decirNumero, Update rebuilds the Boca
 * delegate. ChangeScale keeps running each frame, while the speech method runs once and
 * unsubscribes itself.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class ControladorBoca : MonoBehaviour {
	
	public AnimationXMLComponentEnhanced bocaFrases, bocaNumeros;
	private BocaDelegate Boca;
	
	public AudioClip[] numerosAudio = new AudioClip[9];
	public AudioClip[] frasesAudio = new AudioClip[7];
	
	public bool decirFrase, decirNumero;
	
	public bool correcto;
	
	string[] numeros = new string[]{"uno","dos","tres","cuatro","cinco","seis","siete","ocho","nueve"};
	string[] frases = new string[]{"bienHecho","estupendo","excelente","fantastico","intentaloDeNuevo","pruebaOtraVez","vamosYoSeQuePuedes"};
	
	/// <summary>
	/// lastRndm holds the previous phrase index, so two phrases in a row always differ.
	/// </summary>
	int numRndm, lastRndm;
	
	bool reducir, aumentar;
	
	float tParam;
	
	Vector3 lowScale, largeScale;
	
	delegate void BocaDelegate();
	
	void Start () {
		tParam = 0;
		
		bocaNumeros.ShowFrame("siete",0);
		// The bounds are 3% below and 3% above the starting scale; at 0.35 per second one sweep
		// takes about 2.9 s.
		lowScale = transform.localScale*0.97f;
		largeScale = transform.localScale*1.03f;
		Boca += ChangeScale;
		aumentar = true;
		
	}
	
	void Update () {
		
		if(decirFrase){Boca = null; Boca += ChangeScale; Boca += DecirFrase;}
		
		// If both flags are set in the same frame, this assignment replaces the delegate, so only
		// DecirNumero runs.
		if(decirNumero){Boca = null; Boca += ChangeScale; Boca += DecirNumero;}
		
		if(Boca != null)Boca();
		
		// Mathf.Lerp clamps t at 1, so each sweep lands exactly on its bound, which flips the
		// direction and restarts tParam.
		if(transform.localScale.x <= lowScale.x)
		{
			tParam = 0;
			aumentar = true;
			reducir = false;
		}
		else if(transform.localScale.x >= largeScale.x)
		{
			aumentar = false;
			tParam = 0;
			reducir = true;
			
		}
	}
	
	void ChangeScale()
	{
		
		tParam += Time.deltaTime*0.35f;
	
		if(reducir)
		{
			transform.localScale = new Vector3(Mathf.Lerp(largeScale.x,lowScale.x,tParam),Mathf.Lerp(largeScale.y,lowScale.y,tParam),Mathf.Lerp(largeScale.z,lowScale.z,tParam));
		}
		else if(aumentar)
		{
			transform.localScale = new Vector3(Mathf.Lerp(lowScale.x,largeScale.x,tParam),Mathf.Lerp(lowScale.y,largeScale.y,tParam),Mathf.Lerp(lowScale.z,largeScale.z,tParam));
		}
	}
	
	public void DecirFrase()
	{
		bocaNumeros.renderer.enabled = false;
		bocaFrases.renderer.enabled = true;
		
		decirNumero = decirFrase = false;
		
		if(correcto)
		{
			// Range's integer upper bound is exclusive, so a right answer draws frases 0-3 and a
			// wrong one draws 4-6. The loop redraws until the index differs from the last one; for
			// example, last 2 with correct true can give 0, 1 or 3.
			while(numRndm == lastRndm)
			{numRndm = Random.Range(0,4);}
		}
		else
		{
			while(numRndm == lastRndm)
			{numRndm = Random.Range(4,7);}
		}
		
		lastRndm = numRndm;

		bocaFrases.PlayQueued(frases[numRndm],3);
		AudioSource.PlayClipAtPoint(frasesAudio[numRndm],new Vector3(0,1,-17));
		print(frases[numRndm]);
		Boca -= DecirFrase;
	}
	
	void DecirNumero()
	{
		bocaFrases.renderer.enabled = false;
		bocaNumeros.renderer.enabled = true;
		
		decirFrase = false;
		
		// numeroPreguntado is 1-9, so subtracting 1 gives array index 0-8, and the clip and the
		// frame use the same index.
		bocaNumeros.PlayQueued(numeros[ControladorJuego.instance.numeroPreguntado-1],2);
		AudioSource.PlayClipAtPoint(numerosAudio[ControladorJuego.instance.numeroPreguntado-1],new Vector3(0,1,-17));
		
		decirNumero = false;
		Boca -= DecirNumero;
		
	}

}
