/*
 * Wraps an AnimationXMLComponentEnhanced so that other scripts pick frames and animations by
 * number: myIndex chooses one of seven animation names, and every call passes that name on.
 */
using UnityEngine;

public class AtlasController : MonoBehaviour {
	
	private AnimationXMLComponentEnhanced anim;	
	public int myIndex;
	private string[] animations;
	public int myValue = -1;
	public string myKind;	
	public int cpf = 2;
	public bool imReady;
	public bool imAnimated;
	
	// Use this for initialization
	void Awake () {
		imReady = false;
		anim = GetComponent<AnimationXMLComponentEnhanced>();
		animations = new string[7] {"MTitulo", "ATitulo", "Numeros", "ManoDer", "ManoIzq", "FBacterias", "Palomas"};
	}
	
	void Start() {
		myKind = animations[myIndex];
		// Start shows myValue, so a frame set through ChangeFrame beforehand is kept; the -1
		// default falls back to frame 0.
		if (myValue == -1) {
			myValue = 0;
		}
		anim.ShowFrame(animations[myIndex],myValue);
		imReady = true;
	}
	
	public void ChangeFrame (int index) {
		myValue = index;
		anim.ShowFrame(animations[myIndex],index);
	}
	
	public void PlayAnim () {
		anim.Play(animations[myIndex],cpf);
	}
	
	public void PlayQueuedAnim() {
		anim.PlayQueued(animations[myIndex],cpf);
	}
	
	public void StopAnim() {
		anim.Stop();
	}
	
	public void ChangeCPF (int c) {
		cpf = c;
	}

}
