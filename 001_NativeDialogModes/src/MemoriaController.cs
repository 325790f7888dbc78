/*
 * Runs a memory round of six tiles that hold three random pairs. MainFunc resets the bookkeeping
 * and FindBac deals the pairs. MoveFichas lays the tiles out and plays their go animation, then
 * RunTimer counts down three seconds, plays their return animation and enables clicks. GotAClick
 * collects two picks, and ValidateBacs keeps a matched pair, sends a wrong pair back, or, after
 * the third pair, plays the dove sequence and deals again. The second completed board loads the
 * next level.
 */
using UnityEngine;
using System.Collections;

public class MemoriaController : MonoBehaviour {
	
	private bool[] occPos;
	private bool[] occBac;
	private int[] bros;
	private Ficha[] currentBac; 
	private int[] kindaBacUr;
	
	private MemoriaController mySelf;
	
	private int clickCount;
	
	private int couplesDone;
	private int wonTimes;
	
	public Ficha[] fichas;
	public AtlasController timer;
	
	/// <summary>
	/// Entries 0 to 5 are the tile grid, 6 is the spot at x 25 where tiles are sent after a win,
	/// and 7 and 8 are the two dove targets.
	/// </summary>
	private Vector2[] fPos = new Vector2[9] {new Vector2(-9,4),new Vector2(0,4),new Vector2(9,4),
		new Vector2(-9,-3),new Vector2(0,-3),new Vector2(9,-3),
		new Vector2(25,0),new Vector2(-4,1),new Vector2(4,1)};
	
	public Ficha paloma0;
	public Ficha paloma1;
	public Ficha palomaDummy;
	public AtlasController paloma0Atlas;
	
	// Use this for initialization
	void Start () {
		occBac = new bool[10];
		occPos = new bool[6];
		bros = new int[6];
		currentBac = new Ficha[2];
		kindaBacUr = new int [2];
		
		currentBac[0] = null;
		currentBac[1] = null;
		
		kindaBacUr[0] = 0;
		kindaBacUr[1] = 0;
		
		wonTimes = 0;
		
		timer.gameObject.SetActive(false);
		
		mySelf = GetComponent<MemoriaController>();
		
		StartCoroutine("MoveFichas");
		
		// MainFunc runs at once while MoveFichas first waits a second, so the tiles already know
		// their kinds when they start moving.
		MainFunc();
	}
	
	IEnumerator MoveFichas() {
		
		yield return new WaitForSeconds(1);
		
		for (int x = 0;x <= 5;x++) {
			fichas[x].MoveToPos(fPos[x]);
			SonidoController.instance.PlaySound(1);
			yield return new WaitForSeconds(0.8f);
		}
		
		foreach (Ficha fa in fichas) {
			fa.AnimGo();
		}
		
		yield return new WaitForSeconds(1);
		
		StartCoroutine("RunTimer");
	}
	
	void MainFunc() {
		clickCount = 0;
		couplesDone = 0;
		for (int ip = 0;ip <= 5;ip++) {
			occPos[ip] = false;
			bros[ip] = -1;
			fichas[ip].GetUrArrayIndex(ip);
		}
		for (int ib = 0;ib <= 9;ib++) {
			occBac[ib] = false;
		}
		
		FindBac();
	}
	
	void FindBac() {
		// Three distinct kinds out of ten, each placed on two free slots, fill all six positions.
		for (int k = 0;k <= 2;k++) {
			int kind = Random.Range(0,10);
			while(occBac[kind]== true) {
				kind = Random.Range(0,10);
			}
			occBac[kind] = true;
			int a = GiveARandom();
			fichas[a].InitMyKindAndBac(kind,mySelf);
			int b = GiveARandom();
			fichas[b].InitMyKindAndBac(kind,mySelf);
			// bros records each tile's partner slot, for example slots 2 and 5 pointing at each
			// other.
			bros[a] = b;
			bros[b] = a;
		}
	}
	
	/// <summary>
	/// Rerolls until it hits a free slot, so it ends only while a slot is left; FindBac asks for
	/// exactly six after MainFunc clears occPos.
	/// </summary>
	int GiveARandom () {
		int rand = Random.Range(0,6);
		while (occPos[rand] == true) {
			rand = Random.Range(0,6);
		}
		occPos[rand] = true;
		return rand;
	}
	
	public void GotAClick(int kind,int arrayIndex) {
		clickCount ++;
		
		// The first pick is only remembered; input is locked only when the second pick arrives.
		if (clickCount == 1) {
			kindaBacUr[0] = kind;
			currentBac[0] = fichas[arrayIndex];
			SonidoController.instance.PlaySound(5);
		}
		else if (clickCount == 2) {
			kindaBacUr[1] = kind;
			currentBac[1] = fichas[arrayIndex];
			
			// All tiles stay disabled until ValidateBacs decides, so no third pick can land
			// meanwhile.
			clickCount = 0;
			foreach (Ficha fa in fichas) {
				fa.enableClick=false;
			}
			StartCoroutine("ValidateBacs");
		}
	}
	
	IEnumerator ValidateBacs () {
		// Pairs match by kind; a single tile can't be picked twice because Ficha disables itself
		// on click.
		if (kindaBacUr[0] == kindaBacUr[1]) {
			currentBac[0].imDone = true;
			currentBac[1].imDone = true;
			couplesDone ++;
			
			// wonTimes counts completed boards across rounds and is reset only in Start.
			if (couplesDone == 3) {
				wonTimes ++;
				SonidoController.instance.PlaySound(8);
				if (wonTimes == 2) {
					SonidoController.instance.PlaySound(9);
				}
					yield return new WaitForSeconds(2);
					foreach (Ficha fa in fichas) {
						fa.AnimReturn();
					}
					SonidoController.instance.PlaySound(0);
					
					yield return new WaitForSeconds(2);
					foreach (Ficha fa in fichas) {
						fa.MoveToPos(fPos[6]);
					}
					
					paloma0.MoveToPos(fPos[7]);
					paloma0.ScaleTo(true);
					
					paloma1.MoveToPos(fPos[8]);
					paloma1.ScaleTo(true);
					
					yield return new WaitForSeconds(1);
					
					SonidoController.instance.PlaySound(5);
					
					if (wonTimes == 2) {
						palomaDummy.MoveToPos(fPos[8]);
					
						yield return new WaitForSeconds(2);
						
						FinDelJuego();
					}
					else {
					
						palomaDummy.MoveToPos(fPos[7]);
						
						yield return new WaitForSeconds(2);
						
						paloma0Atlas.ChangeFrame(1);
						
						palomaDummy.ReturnToInit();
						
						paloma0.MoveToPos();
						paloma0.ScaleTo(false);
						
						paloma1.MoveToPos();
						paloma1.ScaleTo(false);

						// The new intro starts before MainFunc, but it waits a second first, so
						// the new pairs are dealt before any tile moves.
						StartCoroutine("MoveFichas");
			
						MainFunc();
					}
			}
			else {
				// The matched pair gets no return animation, and imDone keeps those two tiles
				// disabled.
				SonidoController.instance.PlaySound(4);
				foreach (Ficha fa in fichas) {
					if(fa.imDone == false) {
						fa.enableClick = true;
					}
				}
			}
		}
		else {
			
			// Random.Range with ints excludes 8, so clip 6 or clip 7 plays.
			int rand = Random.Range(6,8);
			SonidoController.instance.PlaySound(rand);
			
			yield return new WaitForSeconds(2.5f);
			currentBac[0].AnimReturn();
			currentBac[1].AnimReturn();
			
			SonidoController.instance.PlaySound(0);
			yield return new WaitForSeconds(0.5f);
			foreach (Ficha fa in fichas) {
					if(fa.imDone == false) {
						fa.enableClick = true;
					}
			}
		}
	}
	
	IEnumerator RunTimer () {
		timer.gameObject.SetActive(true);
		// Shows frames 2, 1 and 0 one second apart before the tiles play their return animation.
		for(int n =2;n>=0;n--) {
			timer.ChangeFrame(n);
			SonidoController.instance.PlaySound(2,0.7f);
			yield return new WaitForSeconds(1);
		}
		timer.gameObject.SetActive(false);
		foreach (Ficha f in fichas) {
			f.AnimReturn();
			f.enableClick = true;
		}
		
		SonidoController.instance.PlaySound(0);
	}
	
	void FinDelJuego() {
		
		Application.LoadLevel("Nivel-" + (PlayerPrefs.GetInt("UltimoNivel")+1).ToString());
	}
}
