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

	[Fact]
	public void TheLevelHelpersFollowWhatTheyWatch() {
		Commands.Play("Nivel-1", "wait 0.2", "tap cerrar");
		Transform trampolin = GameObject.Find("BacteriaTrampolin").transform;
		List<float> alturas = new List<float>();
		for (int i = 0; i < 6; i++) {
			Commands.Run("wait 0.25");
			Assert.Equal(0f, trampolin.position.x);
			Assert.Equal(trampolin.position, GameObject.Find("brilloTrampolin").transform.position);
			alturas.Add(trampolin.position.y);
		}
		Assert.True(alturas.Max() - alturas.Min() > 0.5f && alturas.Min() >= 2.6f && alturas.Max() <= 3.8f);

		Camera caja = Find<Camera>("camaraCaja");
		Camera.main.orthographicSize = 7;
		Commands.Run("wait 0.02");
		Assert.Equal(7f, caja.orthographicSize);

		// The sky scaled by the background's size on screen: 34 x 12 units at 76.8 pixels a unit, from the centre.
		Assert.Equal(3.05f, Find<Transform>("cielo").localScale.x, 2);
		Commands.Run("wait 0.5");
		Assert.Equal(1.7f, Find<Transform>("cielo").localScale.y, 2);
		Assert.Equal("Rotulo_Brillo", Find<Animation>("rotulo").lastPlayed);
		Camera espejo = Find<Camera>("camaraEspejo");
		float x = espejo.projectionMatrix[0, 0];
		Assert.True(espejo.projectionMatrix[1, 1] < 0);
		Commands.Run("wait 0.01");
		Assert.Equal(-x, espejo.projectionMatrix[0, 0]);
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

		log += Commands.Run("tap musica", "tap 900 700", "tap Nivel1");
		Assert.Equal(1f, musica.volume);
		Assert.Equal(2, log.Split('\n').Count(l => l.Trim() == "sound: click"));
		Assert.Contains("analytics: Fondo", log);
		Assert.Contains("sound: boton_click", log);
		Assert.Contains("sound: boton_encima", log);
		Assert.Contains("level: Nivel-1", log);
		Assert.Same(musica, Find<AudioSource>("musica"));
	}
}
