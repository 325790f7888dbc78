/*
 * Counts particles that enter this trigger and, a set number of frames after the counted moment,
 * starts fluid3's first emitter with maxParticles equal to that count. Every frame the arrow is
 * active, both counters go back to zero. On level 3, only the first entry sets the moment and
 * later entries are just counted until a 5-second timeout ends; on other levels each entry moves
 * the moment.
 */
using UnityEngine;
using BrireTix.Fluvio;

public class CrearOtroFluid : MonoBehaviour {
	
	public Fluid fluid3;
	
	private int contador;
    private int contadorParticulas;
    private int contadorEnMomento;
    private int framesDeEspera;
    private int emision;

    private bool timeOut = false;
    private float timeOutCount = 0f;

    void OnTriggerEnter(Collider col)
    {
        if (GameController.instance.nivelEscogido == 3)
        {
            if (timeOut)
            {
                contadorParticulas++;
                return;
            }

            timeOut = true;
            contadorParticulas++;
            // Records the frame count at this entry; emission fires when contador reaches this
            // value plus framesDeEspera.
            contadorEnMomento = contador;
        }
        else
        {
            contadorParticulas++;
            contadorEnMomento = contador;
        }
    }

    void changeTimeOut()
    {
        // timeOutCount adds up real seconds while the timeout is active; once it passes 5, the
        // timeout clears and the next entry records a new moment.
        if (timeOut)
            timeOutCount += 1f * Time.deltaTime;

        if (timeOutCount > 5f)
        {
            timeOutCount = 0f;
            timeOut = false;
        }
    }
	
	// Use this for initialization
	void Start () {
        framesDeEspera=20;
        emision=2;

        timeOut = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (NivelController.instance.flechaActivada) {
			contador = 0;
            contadorParticulas = 0;
		}
		contador++;
        // The equality check is true on a single frame; with contadorEnMomento at 40 and
        // framesDeEspera at 20, emission starts on frame 60.
        if (contador == contadorEnMomento + framesDeEspera)
        {
            fluid3.emitters[0].emission = emision;
            fluid3.emitters[0].maxParticles = contadorParticulas;
            fluid3.emitters[0].emit = true;
        }
        changeTimeOut();
    }
}
