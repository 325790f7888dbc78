/*
 * Each mini-game scene is driven through Commands.Play and Commands.Run, which return the log text
 * they produce. Each test reads the right answer from the components' fields, taps the object of
 * that name, and waits. It then checks the counted log lines and that the next level was loaded.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The four mini-games played through the example's scenes: the answer is read from what the scene
// shows (the components' fields), then tapped.
public class MiniGameTests {
	/// <summary>
	/// Matches whole trimmed lines only, so a line that merely contains the text is not counted.
	/// </summary>
	static int Lines(string log, string line) {
		return log.Split('\n').Count(l => l.Trim() == line);
	}

	static T Find<T>(string name) where T : Component {
		return GameObject.Find(name).GetComponent<T>();
	}

	// The sum of the two hands: each shows its count minus one as its frame.
	static int Suma() {
		// Example: frames 2 and 3 give hands of 3 and 4, so the sum is 2 + 3 + 2 = 7 and the tile
		// tapped is "numero7".
		return Find<AtlasController>("mano1").myValue + Find<AtlasController>("mano2").myValue + 2;
	}

	[Fact]
	public void AritmeticaTwoRightSumsLoadTheNextLevel() {
		string log = Commands.Play("Aritmetica", "seed 1", "wait 7");
		// The right tile goes to the middle and circles there, on an ellipse 0.22 by 0.08 round it.
		Transform tile = GameObject.Find("numero" + Suma()).transform;
		log += Commands.Run("tap numero" + Suma(), "wait 2");
		for (int i = 0; i < 20; i++) {
			log += Commands.Run("wait 0.1");
			// The tile's own z is used, so only the x and y distance from (0, 0.5) is checked,
			// against the larger radius 0.22 plus a little slack.
			Assert.True(Vector3.Distance(tile.position, new Vector3(0, 0.5f, tile.position.z)) <= 0.23f, tile.position.ToString());
		}
		log += Commands.Run("wait 9");
		log += Commands.Run("tap numero" + Suma(), "wait 12");
		Assert.Equal(2, Lines(log, "Es la correcta"));
		Assert.Contains("sound: victoria", log);
		Assert.Contains("level: Nivel-1", log);
	}

	[Fact]
	public void AritmeticaWrongTileScoldsAndTakesAnotherTry() {
		Commands.Play("Aritmetica", "seed 2", "wait 7");
		int suma = Suma();
		// Taps a wrong number: one below the sum, or 3 when the sum is 2, so "numero1" is never
		// named.
		string log = Commands.Run("tap numero" + (suma == 2 ? 3 : suma - 1), "wait 2");
		Assert.Contains("Es incorrecta", log);
		Assert.Contains("sound: incorrecto", log);
		log = Commands.Run("tap numero" + suma);
		Assert.Contains("Es la correcta", log);
	}

	[Fact]
	public void MemoriaTwoBoardsOfPairsLoadTheNextLevel() {
		string log = Commands.Play("Memoria", "seed 3", "wait 11");
		for (int tablero = 0; tablero < 2; tablero++) {
			int[] caras = Enumerable.Range(0, 6).Select(i => Find<AtlasController>("ficha" + i).myValue).ToArray();
			// Ordering indices by face puts equal faces next to each other, so each pair is tapped
			// in a row. For faces [2,0,2,1,0,1] the taps are 1,4,3,5,0,2.
			foreach (int i in Enumerable.Range(0, 6).OrderBy(i => caras[i]))
				log += Commands.Run("tap ficha" + i);
			log += Commands.Run("wait 18");
		}
		Assert.Equal(4, Lines(log, "sound: pareja"));
		Assert.Contains("level: Nivel-1", log);
	}

	[Fact]
	public void VisualTwoRightGermsLoadTheNextLevel() {
		string log = Commands.Play("Visual", "seed 4", "wait 3");
		log += Commands.Run("tap bacteria" + Find<ControladorVisual>("ControladorVisual").bacteriaPreguntada, "wait 5");
		log += Commands.Run("tap bacteria" + Find<ControladorVisual>("ControladorVisual").bacteriaPreguntada, "wait 13");
		Assert.Equal(2, Lines(log, "Correcto"));
		Assert.Contains("level: Nivel-1", log);
	}

	[Fact]
	public void LenguajeTwoRightNumbersLoadTheNextLevel() {
		string log = Commands.Play("Lenguaje", "seed 5", "wait 10");
		// A number germ placed left of where it stops hops in from there.
		GameObject otra = Build.Quad("otra", new Vector3(-8, 3, -5), 1, 1, null, 0, false);
		// The germ starts at x = -8 and stops at -6, so after one second it must lie between -6
		// and -5.9.
		otra.AddComponent<BacteriaNumero>().stopAt = -6;
		log += Commands.Run("wait 1");
		Assert.InRange(otra.transform.position.x, -6f, -5.9f);
		log += Commands.Run("tap bacteria" + Find<ControladorJuego>("ControladorJuego").numeroPreguntado, "wait 12");
		log += Commands.Run("tap bacteria" + Find<ControladorJuego>("ControladorJuego").numeroPreguntado, "wait 13");
		Assert.Equal(2, Lines(log, "Correcto"));
		Assert.Contains("level: Nivel-1", log);
	}

	[Fact]
	public void MenuButtonLoadsMemoria() {
		// The tap at (512, 309) falls on the button that loads Memoria.
		string log = Commands.Play("Menu", "wait 0.1", "gui", "tap 512 309");
		Assert.Contains("Button \"Aritmetica\"", log);
		Assert.Contains("level: Memoria", log);
	}
}
