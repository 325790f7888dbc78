using System;
using System.Collections.Generic;
using System.Linq;
using BrireTix.Fluvio;
using BrireTix.Fluvio.Attractors;
using UnityEngine;
using Xunit;

// The scenery the example places around the level select and the levels, played through its scenes.
public class SceneryTests {
	// Hears the same trigger entries as the pipe's scripts, with their frame.
	public class Entradas : MonoBehaviour {
		public List<int> frames = new List<int>();

		void OnTriggerEnter(Collider other) { frames.Add(Time.frameCount); }
	}

	static T Find<T>(string name) where T : Component {
		return GameObject.Find(name).GetComponent<T>();
	}

	[Fact]
	public void AShotIntoThePipeFeedsTheSecondFluidAndSetsOffTheTriggers() {
		Commands.Play("Nivel-3", "seed 1", "wait 0.2", "tap cerrar");
		Entradas entradas = GameObject.Find("tuberia").AddComponent<Entradas>();
		Fluid fluid3 = Find<Fluid>("fluid3");
		string log = Commands.Run("press capitan", "move 349 410", "release 349 410");
		int maximo = 0;
		for (int i = 0; i < 300; i++) {
			log += Commands.Run("wait 0.01");
			maximo = Math.Max(maximo, fluid3.activeParticleCount);
		}

		// Level 3: the emission comes 20 frames after the first entry, as many as entered by then.
		Assert.NotEmpty(entradas.frames);
		int enVentana = entradas.frames.Count(f => f < entradas.frames[0] + 20);
		Assert.Equal(enVentana, fluid3.emitters[0].maxParticles);
		Assert.Equal(enVentana, maximo);
		Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(FluidCubeAttractor)));
		Assert.Equal("Tuberia_Succion", Find<Animation>("tuberia").lastPlayed);
		string[] sonidos = log.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("sound: ")).ToArray();
		Assert.Single(sonidos, "sound: podadora");
		Assert.True(Array.IndexOf(sonidos, "sound: podadora") < Array.IndexOf(sonidos, "sound: botes"));
		Assert.True(Array.IndexOf(sonidos, "sound: botes") < Array.IndexOf(sonidos, "sound: bacteria_susto"));
		Assert.True(Array.IndexOf(sonidos, "sound: cortocircuito") < Array.IndexOf(sonidos, "sound: autos"));
	}

	[Fact]
	public void ThePipesIntroEffectsRunAndPassTheirMessagesOn() {
		Commands.Play("Nivel-1", "wait 0.1");
		Transform baja = GameObject.Find("tuberiaBaja").transform, salida = GameObject.Find("tuberiaSalida").transform;
		Transform aviso = GameObject.Find("aviso").transform, brillo = GameObject.Find("brillo").transform;
		Renderer letrero = Find<Renderer>("letrero");
		Assert.True(baja.position.y > 7);
		Assert.True(brillo.localScale.x > 1);
		Assert.Equal(0.7f, aviso.localScale.x, 1);
		Assert.Equal(2.4f, salida.position.y, 3);

		Commands.Run("wait 1.4");
		Assert.InRange(baja.position.y, 5.2f, 5.3f);
		Assert.Equal(new Vector3(100, 100, 100), brillo.position);
		Assert.Null(GameObject.Find("tapa"));
		Assert.True(salida.position.y > 2.5f && salida.position.y < 3.9f);
		Assert.False(letrero.enabled);

		Commands.Run("wait 1.6");
		Assert.Equal(3.9f, salida.position.y, 3);
		Assert.Equal(2.4f, aviso.localScale.x, 1);
		Assert.True(aviso.GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a <= 0);
		Assert.Equal(1f, GameObject.Find("nube").transform.position.x, 1);
		// The sign shown by the outlet pipe stays: the cloud came up with ShowUpOnly, its Hide is skipped.
		Assert.True(letrero.enabled);
	}

	// An effect as a scene holds it: set up before it wakes, started at once, ending on its own.
	static IntroEffects_Tuberias Efecto(string name, IntroEffects_Tuberias.Effect kind, Vector3 position, float giro = 0) {
		GameObject go = Build.Quad(name, position, 1, 1, null, 0, false);
		go.transform.localEulerAngles = new Vector3(0, 0, giro);
		go.SetActive(false);
		IntroEffects_Tuberias efecto = go.AddComponent<IntroEffects_Tuberias>();
		efecto.effect = kind;
		efecto.showOffOnEndingEffect = efecto.destroyOnShowOff = true;
		efecto.OnClearBehaviours = new GameObject[0];
		efecto.OnClearMethodsNames = new string[0];
		return efecto;
	}

	[Fact]
	public void IntroEffectsEndWhereverTheyRunAndFadeOnlyTheirOwnMaterial() {
		Commands.Play("Nivel-1", "wait 0.1");
		// Back to the origin.
		IntroEffects_Tuberias vuelve = Efecto("vuelve", IntroEffects_Tuberias.Effect.INVERSE_SMOOTH_EASE, Vector3.zero);
		vuelve.inverseSmoothEaseArgs.easeLength = 4;
		vuelve.inverseSmoothEaseArgs.easeTime = 0.2f;
		// Falling in world space.
		IntroEffects_Tuberias cae = Efecto("cae", IntroEffects_Tuberias.Effect.ACCELERATION_EASE, new Vector3(20, 5, 0));
		cae.accelerationEaseArgs.isEffectLocal = false;
		cae.accelerationEaseArgs.direction = Vector3.down;
		cae.accelerationEaseArgs.easeLength = 3;
		// Up along its own axis, turned a quarter: to the left, and it stays there.
		IntroEffects_Tuberias sube = Efecto("sube", IntroEffects_Tuberias.Effect.LINEAR_EASE, new Vector3(5, 0, 0), 90);
		sube.linearEaseArgs.direction = Vector3.up;
		sube.linearEaseArgs.easeLength = 2;
		sube.linearEaseArgs.easeTime = 0.5f;
		sube.destroyOnShowOff = false;
		// A pop whose material another sign shares.
		IntroEffects_Tuberias pop = Efecto("pop", IntroEffects_Tuberias.Effect.POP_FADE, new Vector3(-20, 0, 0));
		Material compartido = pop.GetComponent<Renderer>().sharedMaterial;
		compartido.SetColor("_Color", Color.white);
		Build.Quad("otro", new Vector3(-22, 0, 0), 1, 1, null, 0, false).GetComponent<Renderer>().sharedMaterial = compartido;
		foreach (IntroEffects_Tuberias efecto in new[] { vuelve, cae, sube, pop }) efecto.gameObject.SetActive(true);

		Commands.Run("wait 3");
		Assert.Null(GameObject.Find("vuelve"));
		Assert.Null(GameObject.Find("cae"));
		Assert.Null(GameObject.Find("pop"));
		Assert.Equal(3f, sube.transform.position.x, 3);
		Assert.Equal(0f, sube.transform.position.y, 3);
		Assert.Equal(Color.white, GameObject.Find("otro").GetComponent<Renderer>().sharedMaterial.GetColor("_Color"));
	}

	[Fact]
	public void TheLevelHelpersFollowWhatTheyWatch() {
		Commands.Play("Nivel-1", "wait 0.2", "tap cerrar");
		Transform trampolin = GameObject.Find("BacteriaTrampolin").transform;
		List<float> alturas = new List<float>();
		// Germs that wander bob on each axis between their place and an offset of up to 0.05 either way.
		Transform[] bacterias = Enumerable.Range(1, 5).Select(i => GameObject.Find("Bacteria" + i).transform).ToArray();
		Vector3[] inicio = bacterias.Select(b => b.position).ToArray();
		List<Vector3>[] pasos = bacterias.Select(b => new List<Vector3>()).ToArray();
		foreach (Transform b in bacterias) b.GetComponent<BacteriaController>().moverseEnSuLugar = true;
		for (int i = 0; i < 6; i++) {
			Commands.Run("wait 0.25");
			for (int b = 0; b < bacterias.Length; b++) pasos[b].Add(bacterias[b].position - inicio[b]);
			Assert.Equal(0f, trampolin.position.x);
			Assert.Equal(trampolin.position, GameObject.Find("brilloTrampolin").transform.position);
			alturas.Add(trampolin.position.y);
		}
		Assert.True(alturas.Max() - alturas.Min() > 0.5f && alturas.Min() >= 2.6f && alturas.Max() <= 3.8f);
		foreach (List<Vector3> p in pasos) {
			Assert.True(p.Select(d => d.x).Distinct().Count() > 1 && p.Select(d => d.y).Distinct().Count() > 1, string.Join(" ", p));
			Assert.All(p, d => Assert.True(Mathf.Abs(d.x) <= 0.05f && Mathf.Abs(d.y) <= 0.05f, d.ToString()));
		}

		Camera caja = Find<Camera>("camaraCaja");
		Camera.main.orthographicSize = 7;
		Commands.Run("wait 0.02");
		Assert.Equal(7f, caja.orthographicSize);

		// The sky scaled by the background's size on screen: 34 x 12 units at 76.8 pixels a unit, from the centre.
		Assert.Equal(3.05f, Find<Transform>("cielo").localScale.x, 2);
		Commands.Run("wait 0.5");
		Assert.Equal(1.7f, Find<Transform>("cielo").localScale.y, 2);
		Assert.Equal("Rotulo_Brillo", Find<Animation>("rotulo").lastPlayed);
		// The mirror camera stays flipped both ways, frame after frame.
		Camera espejo = Find<Camera>("camaraEspejo");
		float x = espejo.projectionMatrix[0, 0];
		Assert.True(x < 0 && espejo.projectionMatrix[1, 1] < 0);
		Commands.Run("wait 0.01");
		Assert.Equal(x, espejo.projectionMatrix[0, 0]);
		Assert.Null(GameObject.Find("fps"));
	}

	[Fact]
	public void TheLevelSelectPlaysItsSoundsShowsTheVersionAndReportsTaps() {
		string log = Commands.Play("Niveles", "tap musica");
		AudioSource musica = Find<AudioSource>("musica");
		Assert.Equal(0f, musica.volume);
		Assert.Equal("Fluvio v. 2.2.0f2", Find<GUIText>("version").text);
		// The sheets' sprites on the named objects: u from x+width, v from -y, over the resolution.
		Assert.Equal(new Vector2(1, 0), GameObject.Find("Fondo").GetComponent<MeshFilter>().mesh.uv[0]);
		Assert.Equal(new Vector2(0.125f, -0.875f), GameObject.Find("musica").GetComponent<MeshFilter>().mesh.uv[0]);
		// Inverted, a sprite handed its object maps the frame as one found by name does: unmirrored.
		XMLNode sprite = (XMLNode)new XMLParser().Parse("<GameObjects><GameObject><name>porNombre</name><x>128</x><y>64</y>"
			+ "<width>64</width><height>32</height><resolution>512</resolution></GameObject></GameObjects>").GetNodeList("GameObjects>0>GameObject")[0];
		GameObject porNombre = Build.Quad("porNombre", Vector3.zero, 1, 1, null, 0, false), dado = Build.Quad("dado", Vector3.zero, 1, 1, null, 0, false);
		new XMLSprite(sprite, true);
		new XMLSprite(sprite, dado, true);
		Assert.Equal(porNombre.GetComponent<MeshFilter>().mesh.uv, dado.GetComponent<MeshFilter>().mesh.uv);

		log += Commands.Run("tap musica", "tap 900 700", "tap Nivel1");
		Assert.Equal(1f, musica.volume);
		Assert.Equal(2, log.Split('\n').Count(l => l.Trim() == "sound: click"));
		Assert.Contains("analytics: Fondo", log);
		Assert.Contains("sound: boton_click", log);
		Assert.Contains("sound: boton_encima", log);
		Assert.Contains("level: Nivel-1", log);
		Assert.Same(musica, Find<AudioSource>("musica"));

		// A quick tap on a level button, released the frame after it began, loads its level too.
		Commands.Run("load Niveles", "wait 0.1");
		Vector3 nivel1 = Camera.main.WorldToScreenPoint(GameObject.Find("Nivel1").transform.position);
		Assert.Contains("level: Nivel-1", Commands.Run("press Nivel1", "release " + (int)nivel1.x + " " + (int)nivel1.y));

		// An inputs manager set to the mouse before it wakes keeps the mouse: the pointer over a button is heard.
		Commands.Run("load Niveles", "wait 0.1");
		GameObject raton = new GameObject("Raton");
		raton.SetActive(false);
		raton.AddComponent<DisplayInputsManager>().inputType = DisplayInputsManager.InputType.MOUSE;
		raton.SetActive(true);
		Assert.Contains("sound: boton_encima", Commands.Run("move " + (int)nivel1.x + " " + (int)nivel1.y, "wait 0.1"));
	}
}
