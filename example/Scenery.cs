using BrireTix.Fluvio;
using BrireTix.Fluvio.Attractors;
using BrireTix.Fluvio.Emitters;
using UnityEngine;
using Kind = IntroEffects_Tuberias.Effect;

/// <summary>
/// What the level select and the levels place around the game: the menu's music, button sounds,
/// analytics, version text and sprite sheets; the levels' pipe triggers, intro effects, animation
/// helpers and overlays. Built at the end of LevelScenes' builders, away from the shots and taps
/// the levels use: the pipes sit high, where a steep strong shot reaches them.
/// </summary>
public static class Scenery {
	static readonly Vector3 boca = new Vector3(6.5f, 4.2f, 0);

	public static void AddToNiveles() {
		GameObject menu = Build.Quad("MenPrin Play", new Vector3(0, 3.6f, 0), 3, 1.5f, null, 0, false);
		menu.AddComponent<AnimationXMLComponentEnhanced>().animationsXMLFile = Build.TextAsset("MenuPrincipal.xml");

		GameObject fondo = Build.Quad("Fondo", new Vector3(0, 0, 5), 14, 10);
		fondo.AddComponent<EscalarBackground2>();
		fondo.AddComponent<AnimacionBacteria>();
		fondo.AddComponent<BatchedSpritesHandlerAwake>().dialogueXMLFile = Build.TextAsset("NivelesAwake.xml");
		fondo.AddComponent<BatchedSpritesHandlerStart>().dialogueXMLFile = Build.TextAsset("NivelesStart.xml");

		// The music comes with the first level select and stays across loads, as one object.
		if (GameObject.Find("musica") == null) {
			GameObject musica = Build.Quad("musica", new Vector3(-5.8f, 4.2f, 0), 0.8f, 0.8f, null, Scenes.GUI);
			AudioSource fuente = musica.AddComponent<AudioSource>();
			fuente.clip = Build.Clip("musica_menu");
			fuente.Play();
			musica.AddComponent<MusicPlayer>().mouseDown = Build.Clip("click");
			musica.AddComponent<DontDestroy>();
		}
		AudioClip encima = Build.Clip("boton_encima"), click = Build.Clip("boton_click");
		for (int i = 1; i <= 6; i++) {
			PlayButtonAudio audio = GameObject.Find("Nivel" + i).AddComponent<PlayButtonAudio>();
			audio.mouseOver = encima;
			audio.mouseClick = click;
		}
		Build.Obj("version", new Vector3(-5.5f, -4.6f, 0)).AddComponent<FluvioDisplayVersion>();
	}

	public static void AddToLevel(int n) {
		Tuberia();
		Efectos();
		Ayudantes();
	}

	/// <summary>The pipe's mouth `tuberia` (a trigger) feeding `fluid3`, and the mower and street light on the far ground.</summary>
	static void Tuberia() {
		Fluid fluido1 = GameObject.Find("fluid1").GetComponent<Fluid>();
		Fluid fluido3 = Build.Obj("fluid3", new Vector3(10, 0, 0)).AddComponent<Fluid>();
		fluido3.dimensions = FluidAxes.XY;
		fluido3.broadPhaseSize = 48;
		fluido3.smoothingDistance = 0.1f;
		Build.Set(fluido3, "m_ParticleMass", 3.4f);
		FluidLineEmitter salida = Build.Obj("salida", new Vector3(10, 3.4f, 0), fluido3.transform).AddComponent<FluidLineEmitter>();
		Build.Set(salida, "m_Fluid", fluido3);
		salida.emit = false;
		salida.oneShotOnMax = true;
		salida.initialDelay = 0;
		salida.particleLife = 2;
		salida.position = salida.endPosition = Vector3.zero;
		salida.force = new Vector3(0.3f, -1, 0);
		salida.forceMultiplier = 300;

		GameObject atractor = Engine.Prefab("atractor");
		atractor.transform.position = boca;
		FluidCubeAttractor cubo = atractor.AddComponent<FluidCubeAttractor>();
		Build.Set(cubo, "m_Fluid", fluido1);
		Build.Set(cubo, "m_MaxParticleDistance", 1.5f);
		Build.Set(cubo, "m_PauseParticleLife", false);
		Build.Set(cubo, "m_Dimensions", new Vector3(0.4f, 0.4f, 0));

		GameObject tuberia = Trigger("tuberia", boca, 0.7f);
		tuberia.AddComponent<CrearOtroFluid>().fluid3 = fluido3;
		tuberia.AddComponent<AtractorOnTrigger>().atractor = atractor.transform;
		Animation succion = tuberia.AddComponent<Animation>();
		succion.clip = new AnimationClip("Tuberia_Succion");
		tuberia.AddComponent<AnimacionPlayOnTrigger>().animacion = succion;

		MowertAudioPlayer podadora = Trigger("podadora", new Vector3(20.5f, -3.6f, 0), 0.8f).AddComponent<MowertAudioPlayer>();
		podadora.lawnMowertSound = Build.Clip("podadora");
		podadora.dropBinsSound = Build.Clip("botes");
		GameObject farol = Trigger("farol", new Vector3(19, -1.5f, 0), 0.8f);
		farol.AddComponent<AudioSource>();
		StreetLightAudioPlayer luz = farol.AddComponent<StreetLightAudioPlayer>();
		luz.shortCircuit = Build.Clip("cortocircuito");
		luz.carsDrivingOff = Build.Clip("autos");
	}

	static GameObject Trigger(string name, Vector3 position, float radius) {
		GameObject go = Build.Quad(name, position, 2 * radius, 2 * radius, null, 0, false);
		SphereCollider esfera = go.AddComponent<SphereCollider>();
		esfera.radius = radius;
		esfera.isTrigger = true;
		return go;
	}

	/// <summary>
	/// The pipes' intro, one effect of each kind: the upper pipe drops in and its end fades the
	/// glitch at the mouth (ShowOff); the outlet pipe rises a second later (DelayEase, ShowUp) and
	/// shows the sign; the warning pops and sends the cloud off once (ShowUpOnly: its own end, that
	/// would hide the sign, sends nothing); the cap falls and stops the burst where it lands.
	/// </summary>
	static void Efectos() {
		GameObject letrero = Build.Quad("letrero", new Vector3(3, 3.2f, 1), 1.6f, 0.8f, null, 0, false);
		letrero.GetComponent<Renderer>().enabled = false;
		letrero.AddComponent<ShowHide>();
		GameObject estallido = Build.Quad("estallido", new Vector3(12, 1.5f, 1), 1.2f, 1.2f, null, 0, false);
		estallido.AddComponent<AnimateBurst>().frames = new Texture[] { Build.Texture("estallido1"), Build.Texture("estallido2"), Build.Texture("estallido3") };

		IntroEffects_Tuberias brillo = Efecto("brillo", boca + new Vector3(0, 0, 0.5f), Kind.GLITCH, true);
		IntroEffects_Tuberias baja = Efecto("tuberiaBaja", new Vector3(6.5f, 5.2f, 1), Kind.INVERSE_SMOOTH_EASE, true, brillo.gameObject, "ShowOff");
		baja.inverseSmoothEaseArgs.direction = Vector3.down;
		baja.inverseSmoothEaseArgs.easeLength = 4;
		baja.inverseSmoothEaseArgs.easeTime = 0.2f;

		IntroEffects_Tuberias sube = Efecto("tuberiaSalida", new Vector3(10, 2.4f, 1), Kind.LINEAR_EASE, false, letrero, "Show");
		sube.linearEaseArgs.direction = Vector3.up;
		sube.linearEaseArgs.easeLength = 1.5f;
		sube.gameObject.AddComponent<DelayEase>();

		IntroEffects_Tuberias nube = Efecto("nube", new Vector3(-2, 4.4f, 1), Kind.SMOOTH_EASE, false, letrero, "Hide");
		nube.smoothEaseArgs.direction = Vector3.right;
		nube.smoothEaseArgs.easeLength = 3;
		nube.smoothEaseArgs.easeTime = 0.3f;
		Efecto("aviso", new Vector3(0.5f, 4.4f, 1), Kind.POP_FADE, true, nube.gameObject, "ShowUpOnly");

		IntroEffects_Tuberias tapa = Efecto("tapa", new Vector3(12, 4.5f, 1), Kind.ACCELERATION_EASE, true, estallido, "StopAnimation");
		tapa.accelerationEaseArgs.direction = Vector3.down;
		tapa.accelerationEaseArgs.easeLength = 3;
		tapa.accelerationEaseArgs.acceleration = 0.5f;
		tapa.destroyOnShowOff = true;
	}

	static IntroEffects_Tuberias Efecto(string name, Vector3 position, Kind kind, bool alInicio, GameObject destino = null, string mensaje = null) {
		IntroEffects_Tuberias efecto = Build.Quad(name, position, 1.2f, 0.6f, null, 0, false).AddComponent<IntroEffects_Tuberias>();
		efecto.effect = kind;
		efecto.initializeOnStart = alInicio;
		efecto.showOffOnEndingEffect = true;
		efecto.OnClearBehaviours = destino == null ? new GameObject[0] : new[] { destino };
		efecto.OnClearMethodsNames = mensaje == null ? new string[0] : new[] { mensaje };
		return efecto;
	}

	/// <summary>The trampoline germ, the captain's arm frames, the main camera's copy, a follower, scaled sky, a sign, the flipped camera and the fps overlay.</summary>
	static void Ayudantes() {
		BacteriaController modelo = GameObject.Find("Bacteria1").GetComponent<BacteriaController>();
		GameObject trampolin = Build.Quad("BacteriaTrampolin", new Vector3(0, 2.6f, 0), 1, 1, null, 0, false);
		trampolin.AddComponent<SphereCollider>().radius = 0.5f;
		AnimationXMLComponentEnhanced animacion = trampolin.AddComponent<AnimationXMLComponentEnhanced>();
		animacion.animationsXMLFile = modelo.GetComponent<AnimationXMLComponentEnhanced>().animationsXMLFile;
		animacion.ciclosPorFrame = 12;
		trampolin.AddComponent<BacteriaController>().prefabAnimacion500 = modelo.prefabAnimacion500;
		BacteriaTrampolin salto = trampolin.AddComponent<BacteriaTrampolin>();
		// Time runs backwards on the curve (Time.time * -multiplicador), so the bounce needs the pre-wrap too.
		salto.curvaY = new AnimationCurve(new Keyframe(0, 2.6f), new Keyframe(1, 3.8f));
		salto.curvaY.preWrapMode = WrapMode.PingPong;
		Build.Set(salto, "multiplicador", 1.5f);
		Build.Obj("brilloTrampolin", trampolin.transform.position).AddComponent<CopiarPosicion>().transformASeguir = trampolin.transform;

		GameObject capitan = GameObject.Find("capitan");
		capitan.AddComponent<ControladorSprite>().transformReferencia = GameObject.Find("apuntador").transform;

		// CopiarCamara puts its camera on its parent's origin with the main camera's size: the main camera's box. GUICamera's view stays put.
		Transform principal = Camera.main.transform;
		Camera caja = Build.Camera("camaraCaja", principal.position, 5, 0);
		caja.transform.parent = principal;
		caja.gameObject.AddComponent<CopiarCamara>();

		Build.Quad("cielo", new Vector3(10, 0, 3), 10, 4, null, 0, false).AddComponent<EscaleBackground>().backG = GameObject.Find("backG").GetComponent<MeshFilter>();
		GameObject rotulo = Build.Quad("rotulo", new Vector3(-3, 4.4f, 1), 1.6f, 0.6f, null, 0, false);
		rotulo.AddComponent<Animation>().clip = new AnimationClip("Rotulo_Brillo");
		rotulo.AddComponent<RendererAnimate>();
		// A mirror camera that draws no layer the taps use.
		Build.Camera("camaraEspejo", new Vector3(10, 0, -10), 0, 0).gameObject.AddComponent<example>();
		GameObject fps = Build.Obj("fps", Vector3.zero);
		fps.AddComponent<GUIText>();
		fps.AddComponent<FluvioFpsCounter>();
	}
}
