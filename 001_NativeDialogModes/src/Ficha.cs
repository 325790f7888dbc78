/*
 * Drives one tile for both the memory game and the addition game. Callers queue motion by adding
 * LerpPos, LerpScale or Round to the FDel delegate. Update runs that delegate every frame, and
 * LerpPos and LerpScale remove themselves when they reach their target. Clicks go to the
 * MemoriaController or Aritmetica that registered through InitMyKindAndBac or InitForNumber,
 * chosen by isForMem.
 */
using UnityEngine;
using System.Collections;

public class Ficha : MonoBehaviour {
	
	public AnimationClip goAnim;
	public AnimationClip returnAnim;
	
	public SphereCollider coll;
	
	private Vector3 initPos;
	private Transform myTransform;
	
	public bool enableClick;
	public bool isOver;
	private int clickCount;
	
	private int bacteriaKind;
	private int fichArrayIndex;
	
	private Vector3 overScale;
	private Vector3 initScale;
	private Vector2 bigScale = new Vector2(1.65f,1.65f);
	
	private MemoriaController controller;
	private Aritmetica aController;
	
	public AtlasController bacAnim;
	
	public bool imDone;

	protected delegate void Del();
	protected Del FDel;
    IEnumerator Anim()
    {
        animation.clip = goAnim;
        animation.Play();
        yield return new WaitForSeconds(2);
        animation.clip = returnAnim;
        animation.Play();
    }

	// Use this for initialization
	void Awake () {
		myTransform = GetComponent<Transform>();
        // initPos is taken in Awake, before any controller moves the tile, and is the home that
        // MoveToPos() and ReturnToInit go back to.
        initPos = myTransform.position;
	}
	
	void Start () {
		initScale = myTransform.localScale;
		overScale = new Vector3(initScale.x*1.2f,initScale.y*1.2f,initScale.z);
		enableClick = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(FDel!=null)
		{
			FDel();
		}
	}
	
	float sp1 = 5.5f;
	float sp2 = 5.5f;
	
	Vector2 smo;
	Vector2 target;
	
	protected void LerpPos() {
		Vector3 temp = myTransform.position;
		
		// Each frame covers sp1*deltaTime of the remaining gap, which is about 9 percent at 60
		// frames per second, so a tile 10 units away first steps about 0.92.
		smo.x = (target.x - myTransform.position.x)*sp1*Time.deltaTime;
		smo.y = (target.y - myTransform.position.y)*sp1*Time.deltaTime;
		
		temp.x += smo.x;
		temp.y += smo.y;
		
		myTransform.position = temp;
		
		// Once both steps fall under 0.002, the tile snaps to the target and LerpPos removes
		// itself; Round starts here only if GetRound(true) was called before arrival.
		if (Mathf.Abs(smo.x) < 0.002f && Mathf.Abs(smo.y) < 0.002f) {
			temp = new Vector3(target.x,target.y,myTransform.position.z);
			myTransform.position = temp;
			FDel -= LerpPos;
			if (willRound) {
				FDel += Round;
			}
		}
	}
	
	Vector2 smoS;
	Vector2 targetS;
	
	/// <summary>
	/// Uses the same easing as LerpPos, on x and y only; the z scale is left unchanged.
	/// </summary>
	protected void LerpScale() {
		Vector3 temp = myTransform.localScale;
		
		smoS.x = (targetS.x - myTransform.localScale.x)*sp2*Time.deltaTime;
		smoS.y = (targetS.y - myTransform.localScale.y)*sp2*Time.deltaTime;
		
		temp.x += smoS.x;
		temp.y += smoS.y;
		
		myTransform.localScale = temp;
		
		if (Mathf.Abs(smoS.x) < 0.002f && Mathf.Abs(smoS.y) < 0.002f) {
			temp = new Vector3(targetS.x,targetS.y,myTransform.localScale.z);
			myTransform.localScale = temp;
			FDel -= LerpScale;
		}
	}
	
	public void ScaleTo(bool isBig) {
		if (isBig) {
			// bigScale is an absolute 1.65, not a multiple of the tile's own scale.
			targetS = bigScale;
		}
		else {
			targetS.x = initScale.x;
			targetS.y = initScale.y;
		}
		
		smoS.x = 100f;
		smoS.y = 100f;
		
		FDel += LerpScale;
	}
	
	
	private float tt;
	private float rad = 0.4f;
	
	private Vector3 targetR;
	private bool willRound;
	
	private void Round() {
		Vector3 tempR;
		
		tempR = myTransform.position;
		// tt grows 3.5 radians per second, so one lap takes about 1.8 seconds.
		tt += 3.5f*Time.deltaTime;
		// Circles around the position the move ended on, on a flattened ellipse: 0.22 wide by 0.08
		// tall.
		tempR.x = target.x + rad*Mathf.Cos(tt)*0.55f;
		tempR.y = target.y + rad*Mathf.Sin(tt)*0.2f;
		
		myTransform.position = tempR;
	}
	
	public void GetRound(bool cond) {
		if (cond == true) {
			// This only sets the flag; the circling begins when the current LerpPos settles.
			willRound = true;
		}
		else {
			// Removing Round stops the circling where the tile is, and a following MoveToPos takes
			// it home.
			FDel -= Round;
			willRound = false;
		}
	}
	
	public bool isForMem;
	
	public void MoveToPos( Vector2 pos ) {	
		target = pos;
		
		smo.x = 100f;
		smo.y = 100f;
		
		FDel += LerpPos;
	}
	
	public void MoveToPos () {
		target.x = initPos.x;
		target.y = initPos.y;
		
		smo.x = 100f;
		smo.y = 100f;
		
		FDel += LerpPos;
	}
	
	public void ReturnToInit() {
		// Cancels a move in progress and jumps straight home with no easing.
		FDel -= LerpPos;
		myTransform.position = initPos;
	}
	
	void OnMouseEnter() {
		if(enableClick == true) {
			myTransform.localScale = overScale;
			SonidoController.instance.PlaySound(3);
		}
	}
	
	void OnMouseExit() {
		myTransform.localScale = initScale;
	}
	
	
	/// <summary>
	/// enableClick is cleared on a counted click, so a tile reports at most once until its
	/// controller enables it again.
	/// </summary>
	void OnMouseDown() {
		// controller or aController must already be set through an Init method, or the call below
		// has no target.
		if(isForMem == true) {
			if(enableClick == true) {
				myTransform.localScale = initScale;
				enableClick=false;
				controller.GotAClick(bacteriaKind,fichArrayIndex);
				animation.Play("FichaGo");
			}
		}
		else {
			if(enableClick == true) {
				myTransform.localScale = initScale;
				enableClick = false;
				aController.GotAClick(bacteriaKind);
			}
		}
		
	}
	
	public void InitMyKindAndBac(int kind,MemoriaController troller) {
		// imDone is reset so that MemoriaController can enable a newly dealt tile again.
		imDone = false;
		controller = troller;
		bacteriaKind = kind;
		bacAnim.ChangeFrame(kind);
	}
	
	public void InitForNumber(int kind,Aritmetica troller) {
		aController = troller;
		// Slot kind shows frame kind but reports kind+1, so Aritmetica's tile 0 answers 1 and tile
		// 9 answers 10.
		bacteriaKind = kind+1;
		bacAnim.ChangeFrame(kind);
	}
	
	public void GetUrArrayIndex(int ind) {
		fichArrayIndex = ind;
	}
	
	public void AnimGo() {
		animation.clip = goAnim;
		animation.Play();
	}
	
	public void AnimReturn() {
		animation.clip = returnAnim;
		animation.Play();
	}
}
