/*
 * Runs an addition quiz: two hand tiles show numbers from 1 to 5, and the player clicks the number
 * tile from 1 to 10 that equals their sum. Start launches the MoveFichas intro coroutine and deals
 * the first sum through MainFunc. Each Ficha reports its click back through GotAClick, which locks
 * input with gotOne and then runs RightRoutine or WrongRoutine. A right answer plays the dove
 * sequence and deals a new sum, and the second right answer loads the next level.
 */
using UnityEngine;
using System.Collections;

public class Aritmetica : MonoBehaviour {
	
	private Aritmetica mySelf;
	
	public Ficha[] numeros;
	
	/// <summary>
	/// Dove targets during the celebration: index 0 is where the dummy dove flies after the first
	/// win, index 1 after the second.
	/// </summary>
	private Vector2[] fPos = new Vector2[2] {new Vector2(-4,1),new Vector2(4,1)};
	
	/// <summary>
	/// Slots 0 to 9 hold the number tiles, 10 and 11 the two hands, and 12 the spot a right answer
	/// is lifted to, so at least 13 transforms are needed.
	/// </summary>
	public Transform[] positions;
	
	public Ficha paloma0;
	public Ficha paloma1;
	public Ficha palomaDummy;
	public AtlasController paloma0Atlas;
	
	public Ficha mano1;
	public Ficha mano2;
	
	private int num1;
	private int num2;
	private int total;
	
	private int winCount;
	
	private int wrongInd;
	private int rightInd;
	private int wrongLast;
	private int rightLast;
	
	private int lastTotal;
	
	private bool gotOne;
	
	// Use this for initialization
	void Start () {
	winCount = 0;
	total = 0;
	
	lastTotal = 0;
	
	mySelf = GetComponent<Aritmetica>();
	
	StartCoroutine("MoveFichas");
	
	MainFunc();
	}
	
	void MainFunc() {
		gotOne = false;
		
		total = lastTotal;
		
		// Start and every later round enter with total equal to lastTotal, so this loop always
		// runs at least once and rerolls until the sum differs from the previous one. Random.Range
		// with ints excludes 6, giving 1 to 5 for each hand and sums from 2 to 10.
		while (total == lastTotal) {	
			num1 = Random.Range(1,6);
			num2 = Random.Range(1,6);
			total = num1+num2;
		}
		
		mano1.InitForNumber(num1-1,mySelf);
		mano2.InitForNumber(num2-1,mySelf);
		
		lastTotal = total;
		
		// Tile x reports x+1 through Ficha.InitForNumber, which is the value GotAClick compares
		// against total.
		for (int x = 0;x <= 9;x++) {
			numeros[x].InitForNumber(x,mySelf);
		}
	}
	
	void Update () {
	
	}	
	
	IEnumerator MoveFichas() {		
		yield return new WaitForSeconds(1);
		
		for (int x = 0;x <= 9;x++) {
			numeros[x].MoveToPos(new Vector2(positions[x].position.x,positions[x].position.y));
			SonidoController.instance.PlaySound(1);
			yield return new WaitForSeconds(0.35f);
		}
		
		yield return new WaitForSeconds(0.35f);
		
		SonidoController.instance.PlaySound(0);
		
		mano1.MoveToPos(new Vector2(positions[10].position.x,positions[10].position.y));
		mano2.MoveToPos(new Vector2(positions[11].position.x,positions[11].position.y));
		
		yield return new WaitForSeconds(1.2f);
		
		foreach (Ficha fa in numeros) {
			fa.enableClick = true;
		}
	}
	
	public void GotAClick(int kind) {
		// gotOne drops every click after the first until WrongRoutine or MainFunc clears it.
		if (!gotOne) {
			gotOne = true;
			foreach (Ficha fa in numeros) {
				fa.enableClick = false;
			}
			if (kind == total) {
				Debug.Log("Es la correcta");
				StartCoroutine("RightRoutine");
			}
			else {
				Debug.Log("Es incorrecta");
				StartCoroutine("WrongRoutine");
			}
		}
	}
	
	IEnumerator RightRoutine() {
		// The tile in slot total-1 is the one worth total; it moves to slot 12 and starts circling
		// once that move settles.
		numeros[total-1].MoveToPos(new Vector2(positions[12].position.x,positions[12].position.y));
		numeros[total-1].GetRound(true);
		
		rightInd = rightLast;
		// rightLast starts at 0, so the first pick is 1 to 3; later picks only avoid repeating the
		// previous voice line.
		while (rightInd == rightLast) {
			rightInd = Random.Range(0,4);
		}
		rightLast = rightInd;
		
		winCount++;
		int sx = 0;
		switch (rightInd) {
		case 0:
			sx = 10;
			break;
		case 1:
			sx = 12;
			break;
		case 2:
			sx = 13;
			break;
		case 3:
			sx = 16;
			break;
		}
		
		// winCount reaches 2 on the second right answer, which plays clip 9 instead of clip 8.
		if (winCount < 2) {
			SonidoController.instance.PlaySound(8,0.7f);
		}
		else {
			SonidoController.instance.PlaySound(9);
		}
		yield return new WaitForSeconds(0.95f);
		SonidoController.instance.PlaySound(sx);
		
		yield return new WaitForSeconds(6f);
		
		numeros[total-1].GetRound(false);
		numeros[total-1].MoveToPos(new Vector2(positions[total-1].position.x,positions[total-1].position.y));
		
		yield return new WaitForSeconds(1);
		
		SonidoController.instance.PlaySound(1);
		
		mano1.MoveToPos();
		mano2.MoveToPos();
		
		paloma0.MoveToPos(fPos[0]);
		paloma0.ScaleTo(true);
		
		paloma1.MoveToPos(fPos[1]);
		paloma1.ScaleTo(true);
		
		yield return new WaitForSeconds(1);
		
		SonidoController.instance.PlaySound(5);
		
		if (winCount == 2) {
			palomaDummy.MoveToPos(fPos[1]);
		
			yield return new WaitForSeconds(2);
			
			FinDelJuego();
		}
		else {
		
			palomaDummy.MoveToPos(fPos[0]);
			
			yield return new WaitForSeconds(2);
			
			paloma0Atlas.ChangeFrame(1);
			
			palomaDummy.ReturnToInit();
			
			paloma0.MoveToPos();
			paloma0.ScaleTo(false);
			
			paloma1.MoveToPos();
			paloma1.ScaleTo(false);
	
			// MainFunc clears gotOne and deals a new sum before the clicks are enabled again
			// below.
			MainFunc();
			
			yield return new WaitForSeconds(1);
			SonidoController.instance.PlaySound(0);
			
			mano1.MoveToPos(new Vector2(positions[10].position.x,positions[10].position.y));
			mano2.MoveToPos(new Vector2(positions[11].position.x,positions[11].position.y));
			
			foreach (Ficha fa in numeros) {
				fa.enableClick = true;
			}
		}
	}
	
	IEnumerator WrongRoutine() {
		wrongInd = wrongLast;
		
		while (wrongInd == wrongLast) {
			wrongInd = Random.Range(0,3);
		}
		
		wrongLast = wrongInd;
		
		int sx = 0;
		switch (wrongInd) {
		case 0:
			sx = 11;
			break;
		case 1:
			sx = 14;
			break;
		case 2:
			sx = 15;
			break;
		}
		
		SonidoController.instance.PlaySound(7,0.7f);
		yield return new WaitForSeconds(0.95f);
		SonidoController.instance.PlaySound(sx);
		
		yield return new WaitForSeconds(1);
		
		// Re-enabling here lets the player try again on the same sum.
		gotOne = false;
		foreach (Ficha fa in numeros) {
			fa.enableClick = true;
		}
	}
	
	void FinDelJuego() {
		
		// Example: a stored UltimoNivel of 3 loads the scene Nivel-4.
		Application.LoadLevel("Nivel-" + (PlayerPrefs.GetInt("UltimoNivel")+1).ToString());
	}
}
