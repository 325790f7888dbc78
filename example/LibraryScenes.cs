using System.Collections;
using UnityEngine;
using BrireTix.Fluvio;
using BrireTix.Fluvio.Attractors;
using BrireTix.Fluvio.Emitters;
using BrireTix.Fluvio.Plugins;
using BrireTix.Fluvio.Profiles;

/// <summary>
/// One short example each for the library parts that no level uses: the fluid's other emitters,
/// attractors, plugins and loader (Fluido), the GUI dialog kit (Dialogos) and the power-up buttons (PowerUps).
/// </summary>
public static class LibraryScenes {
	public static void Register() {
		Engine.RegisterScene("Fluido", Fluido);
		Engine.RegisterScene("Dialogos", Dialogos);
		Engine.RegisterScene("PowerUps", PowerUps);
	}

	/// <summary>
	/// A row of emitters at y 3, each above the attractor that gathers what it emits; a burst falls on
	/// the floor (collision and trigger sounds) and dies, a stream shoots out of the destructor's box (splash);
	/// the loader's profile brings a second fluid that takes EmisorExtra.
	/// </summary>
	static void Fluido() {
		Fluid fluido = Build.Obj("Fluido", Vector3.zero).AddComponent<Fluid>();
		fluido.broadPhaseSize = 30f;
		fluido.layer = LayerMask.NameToLayer("Water");
		fluido.sharedMaterial = new Material(Shader.Find("Fluvio/Legacy/Fluid Shader (High Quality)"));

		FluidCubeEmitter cubo = Emisor<FluidCubeEmitter>("EmisorCubo", new Vector3(-8, 3, 0), fluido, 15);
		Emisor<FluidEllipsoidEmitter>("EmisorElipsoide", new Vector3(-4, 3, 0), fluido, 15).dimensions = new Vector3(1, 0.5f, 0.5f);
		Emisor<FluidLineEmitter>("EmisorLinea", new Vector3(0, 3, 0), fluido, 15);
		Emisor<FluidMeshEmitter>("EmisorMalla", new Vector3(4, 3, 0), fluido, 15).sharedMesh = Build.QuadMesh(1, 1);
		FluidBurstEmitter rafaga = Emisor<FluidBurstEmitter>("EmisorRafaga", new Vector3(9.5f, 1, 0), fluido, 20);
		rafaga.emission = 20;
		rafaga.oneShotOnMax = true;
		rafaga.particleLife = 3f;
		FluidStreamEmitter chorro = Emisor<FluidStreamEmitter>("EmisorChorro", new Vector3(-11, 0, 0), fluido, 10);
		chorro.position = Vector3.zero;
		chorro.endPosition = new Vector3(-1, 0.5f, 0);
		chorro.radius = 0.2f;
		chorro.forceMultiplier = 600f;
		chorro.emitterLife = 0.3f;

		Build.Set(Atractor<FluidCubeAttractor>("AtractorCubo", new Vector3(-8, 0, 0), fluido), "m_Dimensions", new Vector3(2, 1, 1));
		Atractor<FluidLineAttractor>("AtractorLinea", new Vector3(-4, 0, 0), fluido);
		Atractor<FluidMeshAttractor>("AtractorMalla", new Vector3(0, 0, 0), fluido).sharedMesh = Build.QuadMesh(2, 1);
		FluidVoxelAttractor voxel = Atractor<FluidVoxelAttractor>("AtractorVoxel", new Vector3(4, 0, 0), fluido);
		voxel.sharedMesh = Build.CubeMesh(1);
		voxel.voxelSize = 0.25f;

		// The floor under the burst faces up; what strays elsewhere falls out of the destructor's box.
		Build.Quad("Suelo", new Vector3(9.5f, -3, 0), 3, 6).transform.rotation = Quaternion.Euler(90, 0, 0);

		FluidDestructor destructor = Plugin<FluidDestructor>("Destructor", Vector3.zero, fluido);
		destructor.bounds = new Bounds(Vector3.zero, new Vector3(26, 16, 10));
		destructor.destructionTime = 0f;
		destructor.splashParticleSystem = Build.Obj("Salpicadura", Vector3.zero).AddComponent<ParticleSystem>();
		destructor.splashEmissionCount = 2;
		destructor.splashEmissionEllipsoid = new Vector3(0.2f, 0.2f, 0.2f);

		FluidTriggerSound gatillo = Plugin<FluidTriggerSound>("SonidoGatillo", new Vector3(9.5f, -2.5f, 0), fluido);
		gatillo.bounds = new Bounds(Vector3.zero, new Vector3(3, 1.5f, 3));
		gatillo.audioSource = gatillo.gameObject.AddComponent<AudioSource>();
		gatillo.audioSource.clip = Build.Clip("agua_gatillo");

		FluidCollisionSound choque = Plugin<FluidCollisionSound>("SonidoChoque", Vector3.zero, fluido);
		choque.collisionSource = choque.gameObject.AddComponent<AudioSource>();
		choque.collisionSource.clip = Build.Clip("agua_choque");
		choque.collisionVelocity = 0.1f;

		Camera camara = Build.Camera("Main Camera", new Vector3(0, 0, -20), 0, -1, "MainCamera");
		Build.Set(camara.gameObject.AddComponent<FluidEffect>(), "m_Fluid", fluido);

		// The extra emitter wakes before the loader, so that the loader hands it to the new fluid.
		GameObject prefab = Engine.Prefab("FluidoCargado");
		prefab.AddComponent<Fluid>();
		FluidPlatformProfile perfil = new FluidPlatformProfile();
		perfil.name = "Escritorio";
		perfil.platform = RuntimePlatform.LinuxPlayer;
		perfil.prefabs = new GameObject[] { prefab };
		FluidCubeEmitter extra = Emisor<FluidCubeEmitter>("EmisorExtra", new Vector3(-2, 3, 0), null, 5);
		FluidLoader cargador = Build.Obj("Cargador", Vector3.zero).AddComponent<FluidLoader>();
		cargador.fluidProfiles = new FluidPlatformProfile[] { perfil };
		cargador.additionalSceneEmitters = new FluidEmitter[] { extra };
		cargador.additionalSceneAttractors = new FluidAttractor[0];
		cargador.additionalScenePlugins = new FluidPlugin[0];
	}

	static T Emisor<T>(string name, Vector3 position, Fluid fluid, int maxParticles) where T : FluidEmitter {
		T emitter = Build.Obj(name, position).AddComponent<T>();
		if (fluid != null) Build.Set(emitter, "m_Fluid", fluid);
		Build.Set(emitter, "m_MaxParticles", maxParticles);
		return emitter;
	}

	static T Atractor<T>(string name, Vector3 position, Fluid fluid) where T : FluidAttractor {
		T attractor = Build.Obj(name, position).AddComponent<T>();
		Build.Set(attractor, "m_Fluid", fluid);
		Build.Set(attractor, "m_MaxParticles", 20);
		attractor.maxParticleDistance = 2f;
		return attractor;
	}

	static T Plugin<T>(string name, Vector3 position, Fluid fluid) where T : FluidPlugin {
		T plugin = Build.Obj(name, position).AddComponent<T>();
		Build.Set(plugin, "m_Fluid", fluid);
		return plugin;
	}

	/// <summary>
	/// The GUI controller (its group holds the two backgrounds), the objective dialog with its Accept
	/// button and a pop dialog with its Close button; both buttons at GUI (412, 500), 200 x 80.
	/// Once every part is awake the objective dialog opens; when it has closed, the pop dialog.
	/// </summary>
	static void Dialogos() {
		GameObject go = Build.Obj("GUIController", Vector3.zero);
		GUIGroup fondo = Grupo(go);
		fondo.guiTextures = new GUITextureSimple[] { Fondo("fondo"), Fondo("fondo_difuminado") };
		GUIController controller = go.AddComponent<GUIController>();

		Dialogo<SimpleDialog>("ObjetivoNivel1_Dialog", BackgroundType.REGULAR_BACKGROUND, "Accept", "boton_aceptar");
		Dialogo<PopDialog>("Pausa_Dialog", BackgroundType.FADED_BACKGROUND, "Close", "boton_cerrar");
		controller.StartCoroutine(AbrirDialogos());
	}

	static IEnumerator AbrirDialogos() {
		yield return null;
		GUIController.instance.StartGUI("ObjetivoNivel1_Dialog");
		while (GUIController.instance.guiStack.Count > 0) yield return null;
		GUIController.instance.StartGUI("Pausa_Dialog");
	}

	static GUIGroup Grupo(GameObject go) {
		GUIGroup group = go.AddComponent<GUIGroup>();
		group.guiButtons = new GUIButton[0];
		group.guiLabels = new GUILabel[0];
		group.guiCustomLabels = new GUILabelCustom[0];
		group.guiTextures = new GUITextureSimple[0];
		return group;
	}

	// A full-screen background, off until the controller turns it on.
	static GUITextureSimple Fondo(string name) {
		GUITextureSimple texture = new GUITextureSimple();
		texture.name = name;
		texture.texture = Build.Texture(name);
		texture.rect.size = 10240f;
		texture.enabled = false;
		return texture;
	}

	static void Dialogo<T>(string name, BackgroundType background, string button, string texture) where T : BuiltBehaviour {
		GameObject go = Build.Obj(name, Vector3.zero);
		GUIGroup group = Grupo(go);
		GUIButton boton = new GUIButton();
		boton.name = button;
		boton.texture = new Texture(texture, 200, 80);
		boton.rect.x = 412f;
		boton.rect.y = 500f;
		boton.rect.size = 1000f;
		group.guiButtons = new GUIButton[] { boton };
		T dialog = go.AddComponent<T>();
		Build.Set(dialog, "backgroundType", background);
		Build.Set(dialog, "mainGuiGroup", group);
		Build.Set(dialog, "closeAcceptButtonNames", new string[] { button });
	}

	/// <summary>
	/// Three buttons and their effects for each player, all reading the PowerUps sheet. Once awake,
	/// each player's buttons get power-ups 0-2 and 3-5, then a second apart the four AnimateButton states.
	/// </summary>
	static void PowerUps() {
		TextAsset sheet = Build.TextAsset("PowerUps.xml");
		AnimationXMLComponentEnhanced first = null;
		for (int player = 1; player <= 2; player++)
			for (int button = 1; button <= 3; button++) {
				Vector3 position = new Vector3((player == 1 ? -4 : 0) + button, -3, 0);
				AnimationXMLComponentEnhanced b = Boton("PowerUpButton" + button + "_Player" + player, position, sheet);
				Boton("PowerUpFX" + button + "_Player" + player, position + new Vector3(0, 0, -0.1f), sheet);
				if (first == null) first = b;
			}
		first.StartCoroutine(AnimarBotones());
	}

	static AnimationXMLComponentEnhanced Boton(string name, Vector3 position, TextAsset sheet) {
		AnimationXMLComponentEnhanced animation = Build.Quad(name, position, 1, 1, null, 0, false).AddComponent<AnimationXMLComponentEnhanced>();
		animation.animationsXMLFile = sheet;
		return animation;
	}

	static IEnumerator AnimarBotones() {
		yield return null;
		PowerUp[] powerUps = new PowerUp[6];
		for (int i = 0; i < 6; i++) powerUps[i] = new PowerUp(i < 3 ? "Player1" : "Player2", i % 3, i);
		foreach (string state in new string[] { "EnableButton", "DisableButton", "CoolingDown", "Default" }) {
			yield return new WaitForSeconds(1f);
			string available = "";
			foreach (PowerUp powerUp in powerUps) {
				powerUp.AnimateButton(state);
				available += " " + powerUp.available;
			}
			Debug.Log("AnimateButton " + state + ": available" + available);
		}
	}
}
