using System.Linq;
using UnityEngine;
using Xunit;

// The soap-cannon level played through the example's scenes as a person types it: the captain is
// pressed, the aim moved to a screen point, the shot released, and the level waited out.
public class LevelTests {
	// Five tanks: each shot is aimed at the screen point, then waited out until the camera is back.
	static string[] Disparo(int x, int y) {
		return new[] { "press capitan", "move " + x + " " + y, "release " + x + " " + y, "wait 6" };
	}

	static int Lines(string log, string line) {
		return log.Split('\n').Count(l => l.Trim() == line);
	}

	[Fact]
	public void WonLevelOneSavesScoreSoapsAndUnlocksTheNextLevel() {
		string[] lineas = new[] { "tap Nivel1", "wait 0.2", "tap cerrar" }
			.Concat(Disparo(298, 262)).Concat(Disparo(309, 327))
			.Concat(new[] { "wait 12", "tap atras", "wait 0.2" }).ToArray();
		string log = Commands.Play("Niveles", lineas);
		GameController juego = GameController.instance;

		Assert.Contains("level: Nivel-1", log);
		Assert.Equal(5, Lines(log, "sound: bacteria_muere"));
		Assert.Contains("Mostrar dialogo Ganar", log);
		// Three tanks left: 3000 points, the time bonus on top, and two soaps on level 1.
		Assert.InRange(PlayerPrefs.GetInt(juego.SCORE_NIV + "1"), 3001, 3999);
		Assert.Equal(2, Lines(log, "sound: jabon"));
		Assert.Equal("200000", PlayerPrefs.GetString(juego.ESTRELLAS_POR_NIVEL));
		Assert.Equal(1, PlayerPrefs.GetInt("UltimoNivel"));
		Assert.Contains("feed: Capitan Escudo", log);

		Assert.Equal("Niveles", Application.loadedLevelName);
		Assert.True(GameObject.Find("Nivel2").GetComponent<Collider>().enabled);
		Assert.False(GameObject.Find("Nivel3").GetComponent<Collider>().enabled);
		Assert.Equal(new[] { true, true, false }, GameObject.Find("Nivel1").GetComponent<ActivarMenus>().jabones.Select(j => j.activeSelf));

		Commands.Run("tap Nivel2");
		Assert.Equal("Nivel-2", Application.loadedLevelName);
		Assert.Equal(2, juego.nivelEscogido);
	}

	[Fact]
	public void LostLevelLaughsAndReloadsTheSameLevel() {
		string[] lineas = new[] { "wait 0.2", "tap cerrar" }
			.Concat(Enumerable.Range(0, 5).SelectMany(i => Disparo(242, 179)))
			.Concat(new[] { "wait 6", "show perdiste", "tap reload" }).ToArray();
		string log = Commands.Play("Nivel-3", lineas);

		Assert.DoesNotContain("sound: bacteria_muere", log);
		Assert.Contains("perdiste: active True", log);
		Assert.Equal(1, Lines(log, "sound: bacteria_risa"));
		Assert.DoesNotContain("Mostrar dialogo Ganar", log);
		Assert.Equal(0, PlayerPrefs.GetInt(GameController.instance.NIVEL_MAX));
		Assert.Equal(2, Lines(log, "level: Nivel-3"));
	}

	// The bar's knob dragged to its left end zooms out to size 8; a drag on the open sky pans 0.125 units a pixel.
	[Fact]
	public void DraggingTheZoomBarAndTheSkyZoomsAndPansTheCamera() {
		Commands.Play("Nivel-1", "wait 0.2", "tap cerrar", "press Bar", "move 760 77", "move 740 77", "move 720 77",
			"move 700 77", "move 680 77", "move 660 77", "release 660 77");
		Assert.Equal(8f, Camera.main.orthographicSize, 3);
		Commands.Run("press 600 500", "move 560 500", "move 520 500", "move 480 500", "release 480 500");
		Assert.Equal(15f, Camera.main.transform.position.x, 3);

		// Level 6 keeps the view on the background: x at most 27 less half the view's width at size 5.
		Commands.Play("Nivel-6", "wait 0.2", "tap cerrar", "press 600 500", "move 100 500", "move 0 500", "release 0 500");
		Assert.Equal(27 - 5 * 4 / 3f, Camera.main.transform.position.x, 2);

		// Level 6's bar stays where the drag leaves it, its zoom running to yVar; the level started
		// again puts the camera back at its start, within the limits of its own view.
		Commands.Run("press Bar", "move 760 77", "move 720 77", "release 720 77", "wait 0.1");
		float barra = GameObject.Find("Bar").transform.position.x;
		Assert.InRange(barra, 10.3f, 11.8f);
		Assert.Equal(4 + (11.8f - barra) * (ControladorTouch.yVar - 4) / 1.5f, Camera.main.orthographicSize, 2);
		Commands.Run("load Nivel-6", "wait 0.1");
		Assert.Equal(0f, Camera.main.transform.position.x, 2);
	}
}
