using System;
using System.Linq;
using UnityEngine;
using Xunit;
using BrireTix.Fluvio;
using BrireTix.Fluvio.Attractors;
using BrireTix.Fluvio.Emitters;
using BrireTix.Fluvio.Plugins;

// The library examples (Fluido, Dialogos, PowerUps) played through the example's scenes, and the
// rules they rest on.
public class LibraryTests {
	static T Find<T>(string name) where T : Component {
		return GameObject.Find(name).GetComponent<T>();
	}

	// The emitter's particles are the fluid's particles of that emitter, where the fluid has them now;
	// each lies where the emitter's shape put it (relative to the emitter) but for the little it has moved since.
	static void Emitted(string name, Func<Vector3, bool> inside) {
		FluidEmitter emitter = Find<FluidEmitter>(name);
		FluidParticle[] all = null;
		emitter.fluid.GetParticles(ref all);
		Assert.True(emitter.particleCount > 0, name);
		Assert.Equal(all.Where(p => p.emitter == emitter).Select(p => p.position), emitter.particles.Select(p => p.position));
		foreach (FluidParticle p in emitter.particles)
			Assert.True(inside(p.position - emitter.transform.position), name + " " + p.position);
	}

	[Fact]
	public void FluidoShowsEachEmitterAttractorPluginAndTheLoaderAtWork() {
		// A frame or two after the first emission.
		string log = Commands.Play("Fluido", "seed 1", "wait 0.15");
		Emitted("EmisorCubo", d => Mathf.Abs(d.x) <= 0.55f && Mathf.Abs(d.y) <= 0.55f && Mathf.Abs(d.z) <= 0.55f);
		Emitted("EmisorElipsoide", d => d.x * d.x + 4 * d.y * d.y + 4 * d.z * d.z <= 1.1f);
		Emitted("EmisorLinea", d => Mathf.Abs(d.x) <= 1 && Mathf.Abs(d.y) < 0.05f && d.z == 0);
		Emitted("EmisorMalla", d => Mathf.Abs(Mathf.Abs(d.x) - 0.5f) < 0.05f && Mathf.Abs(Mathf.Abs(d.y) - 0.5f) < 0.05f && d.z == 0);
		Emitted("EmisorRafaga", d => d.magnitude <= 1.05f);
		Emitted("EmisorChorro", d => (d - new Vector3(-1, 0.5f, 0)).magnitude <= 0.55f);

		log += Commands.Run("wait 1.85");
		foreach (string name in new string[] { "AtractorCubo", "AtractorLinea", "AtractorMalla", "AtractorVoxel" })
			Assert.True(Find<FluidAttractor>(name).particleCount > 0, name);
		Assert.True(Find<FluidVoxelAttractor>("AtractorVoxel").GetVoxelCount() > 0);
		// The stream has left the destructor's box: despawned, with splashes.
		Assert.Equal(0, Find<FluidEmitter>("EmisorChorro").particleCount);
		Assert.NotEmpty(Find<ParticleSystem>("Salpicadura").emitted);
		Assert.Contains("sound: agua_gatillo", log);
		Assert.Contains("sound: agua_choque", log);
		Assert.True(Find<AudioSource>("SonidoChoque").isPlaying);
		Assert.Equal("Main Camera", GameObject.Find("_Fluvio-FluidCamera").transform.parent.name);
		// The loader's profile made the prefab's fluid, which took the scene's extra emitter, and went.
		FluidEmitter extra = Find<FluidEmitter>("EmisorExtra");
		Assert.Equal("FluidoCargado(Clone)", extra.fluid.name);
		Assert.True(extra.particleCount > 0);
		Assert.Null(GameObject.Find("Cargador").GetComponent<BrireTix.Fluvio.Profiles.FluidLoader>());

		// The burst dies on the floor: both sounds fade out and stop.
		Commands.Run("wait 4");
		foreach (string name in new string[] { "SonidoGatillo", "SonidoChoque" }) {
			Assert.False(Find<AudioSource>(name).isPlaying, name);
			Assert.Equal(0f, Find<AudioSource>(name).volume);
		}

		// The effect turns itself off while no shader fits the LOD, and stays on once enabled where one does.
		FluidEffect efecto = Find<FluidEffect>("Main Camera");
		try {
			Shader.globalMaximumLOD = 100;
			efecto.enabled = false;
			efecto.enabled = true;
			Commands.Run("wait 0.1");
			Assert.False(efecto.enabled);
		} finally {
			Shader.globalMaximumLOD = int.MaxValue;
		}
		efecto.enabled = true;
		Commands.Run("wait 0.1");
		Assert.True(efecto.enabled);
	}

	[Fact]
	public void DialogosFadesTheObjectiveInAndOutOnAcceptThenPopsTheOtherInAndOut() {
		string log = Commands.Play("Dialogos", "wait 1", "gui");
		GUIController controller = GUIController.instance;
		Assert.Contains("DrawTexture fondo", log);
		Assert.Contains("Button boton_aceptar (412, 500, 200, 80)", log);
		Assert.Equal(0.4f, controller.guiGroup.guiColor.a, 3);
		Assert.True(Find<GUIGroup>("ObjetivoNivel1_Dialog").guiColor.a >= 1f);

		Commands.Run("tap 512 228");
		Assert.Equal(ControllerState.FADING, controller.state);
		Assert.False(Find<SimpleDialog>("ObjetivoNivel1_Dialog").active);

		// Once faded out, the pop dialog opens at once, and closes at once on its button.
		log = Commands.Run("wait 1", "gui");
		Assert.Contains("DrawTexture fondo_difuminado", log);
		Assert.Contains("Button boton_cerrar (412, 500, 200, 80)", log);
		Assert.Equal(2, controller.guiStack.Count);
		Assert.Equal(1f, Find<GUIGroup>("Pausa_Dialog").guiColor.a);

		Commands.Run("tap 512 228");
		Assert.Equal(ControllerState.IDLE, controller.state);
		Assert.Empty(controller.guiStack);
		Assert.Equal(0f, controller.guiGroup.guiColor.a);
		Assert.Empty(Commands.Run("wait 0.1", "gui").Trim());
	}

	// A text button of the default size is a 40 px square that takes the tap.
	[Fact]
	public void ATextButtonOfTheDefaultSizeCanBeTapped() {
		Commands.Play("Dialogos", "wait 1");
		GUIButton boton = Find<GUIGroup>("ObjetivoNivel1_Dialog").guiButtons[0];
		boton.type = GUIElementType.TEXT;
		boton.text = "Aceptar";
		boton.rect.size = 400;
		Assert.Contains("Button \"Aceptar\" (412, 500, 40, 40)", Commands.Run("wait 0.1", "gui"));
		Commands.Run("tap 430 250");
		Assert.False(Find<SimpleDialog>("ObjetivoNivel1_Dialog").active);
	}

	// The sheet frame (x, y) a quad shows: its first UV is ((x + 128) / 1024, -y / 1024).
	static Vector2 Frame(string name) {
		Vector2 uv = GameObject.Find(name).GetComponent<MeshFilter>().mesh.uv[0];
		return new Vector2((float)Math.Round(uv.x * 1024 - 128), (float)Math.Round(-uv.y * 1024));
	}

	[Fact]
	public void PowerUpsStepTheButtonsThroughAnimateButtonsStates() {
		string log = Commands.Play("PowerUps", "wait 0.1");
		Assert.Equal(new Vector2(256, 0), Frame("PowerUpButton3_Player1"));
		Assert.Equal(new Vector2(384, 0), Frame("PowerUpButton1_Player2"));

		log += Commands.Run("wait 1");
		Assert.Contains("AnimateButton EnableButton: available True True True True True True", log);
		Assert.True(Find<AnimationXMLComponentEnhanced>("PowerUpFX1_Player1").isPlaying);

		log += Commands.Run("wait 1");
		Assert.Contains("AnimateButton DisableButton: available False False False False False False", log);
		Assert.False(Find<AnimationXMLComponentEnhanced>("PowerUpFX1_Player1").isPlaying);
		Assert.Equal(new Vector2(0, 768), Frame("PowerUpFX1_Player1"));

		Commands.Run("wait 1");
		Assert.Equal(new Vector2(256, 256), Frame("PowerUpButton3_Player1"));
		Commands.Run("wait 1");
		Assert.Equal(new Vector2(256, 0), Frame("PowerUpButton3_Player1"));

		// A clip of one frame ping-pongs on that frame.
		Find<AnimationXMLComponentEnhanced>("PowerUpFX1_Player1").PingPong("default", 1);
		Assert.DoesNotContain("Exception", Commands.Run("wait 0.1"));
		Assert.Equal(new Vector2(0, 768), Frame("PowerUpFX1_Player1"));
	}

	[Fact]
	public void VersionInfoUrlsComeFromTheDocumentationName() {
		Assert.Equal(VersionInfo.ReferenceManualUrl() + "fluidtriggersound.html", VersionInfo.ComponentUrl(typeof(FluidTriggerSound)));
		Assert.Equal("fluidlineattractor.html", VersionInfo.ComponentUrl(typeof(FluidLineAttractor), false));
		Assert.Equal("class_brire_tix_1_1_fluvio_1_1_plugins_1_1_fluid_trigger_sound.html", VersionInfo.ScriptingUrl(typeof(FluidTriggerSound), false));
		Assert.Null(VersionInfo.ComponentUrl(typeof(Fluid)));
		Assert.Null(VersionInfo.ScriptingUrl(typeof(Fluid)));
	}
}
