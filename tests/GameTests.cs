using UnityEngine;
using Xunit;
using Estado = NivelController.EstadoCamara;

// GameController, MovimientosCamara, TimerScript and the panel buttons, in a small scene holding what
// the code looks up.
public class GameTests {
	static Camera Camara() {
		return Build.Camera("Main Camera", new Vector3(0, 0, -10), 5, -1, "MainCamera");
	}

	// A level as NivelController finds it: the end panel Cuadrox with its texts, soaps and buttons,
	// the instructions with `cerrar`, a 12-second timer and the main camera with MovimientosCamara.
	static void Nivel(int n) {
		Engine.Reset();
		for (int i = 1; i <= 6; i++) Engine.RegisterScene("Nivel-" + i, () => {
			Build.Obj("GameController", Vector3.zero).AddComponent<GameController>();
			Camara().gameObject.AddComponent<MovimientosCamara>();
			Build.Obj("Timer", Vector3.zero).AddComponent<TimerScript>().tiempoParaTerminar = 12;
			GameObject cuadro = Build.Obj("Cuadrox", Vector3.zero);
			Build.Text("Bonusx", "", Vector3.zero, cuadro.transform);
			Build.Text("Puntosx", "", Vector3.zero, cuadro.transform);
			NivelController nivel = Build.Obj("NivelController", Vector3.zero).AddComponent<NivelController>();
			nivel.cuadro = cuadro;
			nivel.ganaste = Build.Obj("ganaste", Vector3.zero, cuadro.transform);
			nivel.perdiste = Build.Obj("perdiste", Vector3.zero, cuadro.transform);
			for (int j = 0; j < 3; j++) {
				nivel.jabones[j] = Build.Obj("jabon" + j, Vector3.zero, cuadro.transform);
				nivel.jabones[j].SetActive(false);
			}
			nivel.atras = Boton("atras", -2, cuadro);
			nivel.reload = Boton("reload", 0, cuadro);
			nivel.adelante = Boton("adelante", 2, cuadro);
			nivel.cuadroInstrucciones = Build.Obj("cuadroInstrucciones", Vector3.zero);
			nivel.cuadroInstrucciones.AddComponent<Animation>().clip = new AnimationClip("Instrucciones");
			nivel.cerrar = Build.Quad("cerrar", new Vector3(4, -3, 0), 1.5f, 1, nivel.cuadroInstrucciones.transform).GetComponent<Renderer>();
			nivel.cerrar.GetComponent<Collider>().enabled = false;
			nivel.cuadroInstrucciones.SetActive(false);
			nivel.textoPuntos = Build.Text("textoPuntos", "0", Vector3.zero);
			nivel.cartuchos = Build.Obj("cartuchos", Vector3.zero);
			nivel.pointsSound = nivel.soapSound = Build.Clip("sonido");
		});
		Engine.LoadLevel("Nivel-" + n);
	}

	static Renderer Boton(string name, float x, GameObject cuadro) {
		GameObject boton = Build.Quad(name, new Vector3(x, -3, 0), 1.5f, 1, cuadro.transform);
		boton.GetComponent<Collider>().enabled = false;
		boton.AddComponent<BotonPanel>();
		return boton.GetComponent<Renderer>();
	}

	// Level 2 won with four tanks left: its four kills, then the count of tanks, time and soaps.
	static void GanarNivel2() {
		Nivel(2);
		NivelController.instance.tanques = NivelController.instance.tanquesActuales = 4;
		NivelController.instance.bacteriasMuertas = 4;
		Engine.Run(14);
	}

	// The bonus is the time left when the level was won; four tanks left earn the three soaps, and
	// the panel's buttons still come after them.
	[Fact]
	public void AWinScoresTanksAndTheTimeLeftAndAdelanteLoadsTheNextLevel() {
		GanarNivel2();
		TimerScript reloj = (TimerScript)Object.FindObjectOfType(typeof(TimerScript));
		Assert.InRange(reloj.tiempo, 12 - 151 / 60f, 12 - 149 / 60f);
		int bonus = Mathf.FloorToInt(reloj.tiempo * 1000 / 12);
		Assert.Equal("Bonus: " + bonus, GameObject.Find("Bonusx").GetComponent<TextMesh>().text);
		Assert.Equal(4000 + bonus, PlayerPrefs.GetInt(GameController.instance.SCORE_NIV + 2));
		Assert.Equal("030000", PlayerPrefs.GetString(GameController.instance.ESTRELLAS_POR_NIVEL));
		Commands.Run("tap adelante");
		Assert.Equal("Nivel-3", Application.loadedLevelName);
		Assert.Equal(3, GameController.instance.nivelEscogido);

		// A mini-game ended after the win loads the level after it too.
		Engine.RegisterScene("Aritmetica", () => Build.Obj("Aritmetica", Vector3.zero).AddComponent<Aritmetica>().enabled = false);
		Engine.LoadLevel("Aritmetica");
		GameObject.Find("Aritmetica").SendMessage("FinDelJuego");
		Engine.Frame();
		Assert.Equal("Nivel-3", Application.loadedLevelName);
	}

	[Fact]
	public void CameraShowsTheInstructionsUntilCerrarThenWaitsAndReturns() {
		Nivel(2);
		NivelController nivel = NivelController.instance;
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(Estado.INSTRUCCIONES, nivel.estadoCamara);
		Commands.Run("tap cerrar");
		Assert.Equal(Estado.LISTO, nivel.estadoCamara);
		Assert.False(nivel.cuadroInstrucciones.activeSelf);

		Transform camara = Camera.main.transform;
		camara.position = new Vector3(5, 0, -10);
		MovimientosCamara.tiempoDeEspera = 3;
		nivel.estadoCamara = Estado.ESPERANDO;
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(Estado.ESPERANDO, nivel.estadoCamara);
		Engine.Frame();
		Assert.Equal(Estado.REGRESANDO, nivel.estadoCamara);
		Engine.Run(2);
		Assert.Equal(Estado.LISTO, nivel.estadoCamara);
		Assert.Equal(new Vector3(0, 0, -10), camara.position);
	}
}
