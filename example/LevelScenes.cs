using BrireTix.Fluvio;
using BrireTix.Fluvio.Emitters;
using UnityEngine;

/// <summary>
/// The level select `Niveles` and the soap-cannon levels `Nivel-1`…`Nivel-6` (one builder, the level
/// number from the name): the objects, names, layers and serialized values the level scripts use.
/// </summary>
public static class LevelScenes {
	//Camaras: la principal ve todo menos las capas GUI y Zoom, que ve la camara GUI
	const int MAIN_MASK = ~((1 << Scenes.GUI) | (1 << Scenes.ZOOM));
	const int GUI_MASK = (1 << Scenes.GUI) | (1 << Scenes.ZOOM);
	static readonly Vector3 camaraInicio = new Vector3(0, 0, -10.5f);
	static readonly Vector3 capitanPos = new Vector3(-4.5f, -2.5f, 0);
	//Masa de las particulas: la fuerza del disparo, 850 a 3145, da de 4.2 a 15.4 unidades por segundo
	const float MASA = 3.4f;
	//Distancia del capitan a la boca del canon
	const float BOCA = 0.9f;
	//Arcos de tiro (grados, distancia de la mira al capitan) y las x de las bacterias en cada uno
	static readonly float[,] arcos = { { 30, 2 }, { 45, 2.5f }, { 15, 3.2f } };
	static readonly float[,] xEnArco = { { 0.5f, 2, 3.5f }, { 1.5f, 4, 6.5f }, { 5, 7.5f, 10 } };
	//El "500" que deja cada bacteria muerta, fuera de la escena (otro tras Engine.Reset)
	static GameObject quinientos;

	public static void Register() {
		Engine.RegisterScene("Niveles", Niveles);
		for (int n = 1; n <= 6; n++) {
			int nivel = n;
			Engine.RegisterScene("Nivel-" + n, () => Nivel(nivel));
		}
	}

	/// <summary>Level select: six buttons, locked until GameController activates them.</summary>
	static void Niveles() {
		Build.Obj("GameController", Vector3.zero).AddComponent<GameController>();
		Build.Camera("Main Camera", new Vector3(0, 0, -10), 5, -1, "MainCamera");
		Build.Obj("InputsManager", Vector3.zero).AddComponent<DisplayInputsManager>();
		Texture bloqueado = Build.Texture("NivelBloqueado"), desbloqueado = Build.Texture("NivelDesbloqueado");
		for (int i = 1; i <= 6; i++) {
			GameObject boton = Build.Quad("Nivel" + i, new Vector3(-3 + 3 * ((i - 1) % 3), (i <= 3 ? 1.5f : -1.5f), 0), 2, 2, null, Scenes.GUI);
			boton.GetComponent<Collider>().enabled = false;
			ActivarMenus menu = boton.AddComponent<ActivarMenus>();
			menu.bloqueadoTexture = bloqueado;
			menu.desbloqueadoTexture = desbloqueado;
			for (int j = 0; j < 3; j++) {
				menu.jabones[j] = Build.Quad("jabon" + (j + 1), boton.transform.position + new Vector3(-0.6f + 0.6f * j, -1.2f, -0.1f), 0.5f, 0.5f, boton.transform, Scenes.GUI, false);
				menu.jabones[j].SetActive(false);
			}
		}
		Scenery.AddToNiveles();
	}

	/// <summary>A soap-cannon level: the captain fires fluid at the germs, five tanks a level.</summary>
	static void Nivel(int n) {
		// Who starts the game at a level finds the controller here; coming from Niveles, this one leaves.
		Build.Obj("GameController", Vector3.zero).AddComponent<GameController>();
		Camera camara = Build.Camera("Main Camera", camaraInicio, 5, MAIN_MASK, "MainCamera");
		camara.gameObject.AddComponent<MovimientosCamara>();
		Build.Camera("GUICamera", new Vector3(8, 20, -10.5f), 5, GUI_MASK);
		// The knob `Bar` slides on its track, x 10.3 to 11.8 (camera size 8 to 4); both on layer Zoom.
		Build.Quad("barraZoom", new Vector3(11.05f, 16, 0.1f), 2, 0.3f, null, Scenes.ZOOM);
		Build.Quad("Bar", new Vector3(11.425f, 16, 0), 0.5f, 0.8f, null, Scenes.ZOOM);
		// Behind the HUD, an unseen collider on layer GUI over GUICamera's whole view: a drag that meets it pans.
		Build.Quad("paneo", new Vector3(8, 20, 1), 14, 11, null, Scenes.GUI).GetComponent<Renderer>().enabled = false;
		MeshRenderer fondo = Build.Quad("backG", new Vector3(10, 0, 2), 34, 12, null, 0, false).GetComponent<MeshRenderer>();
		Build.Obj("Timer", Vector3.zero).AddComponent<TimerScript>();
		BacteriasSoundController sonidos = Build.Obj("BacteriasSound", Vector3.zero).AddComponent<BacteriasSoundController>();
		sonidos.die = new AudioClip[] { Build.Clip("bacteria_muere") };
		sonidos.laugh = new AudioClip[] { Build.Clip("bacteria_risa") };
		sonidos.scare = new AudioClip[] { Build.Clip("bacteria_susto") };

		Fluid fluido = Fluido();
		Capitan(fluido, fondo);
		NivelController nivel = Controlador(camara.transform);
		Bacterias(nivel.bacteriasPorNiveles[n - 1], n);
		nivel.cartuchos = Cartuchos();
		Scenery.AddToLevel(n);
	}

	/// <summary>`fluid1`: the shot's fluid in the XY plane, its grid over the level; its emitter sits on the aim pivot.</summary>
	static Fluid Fluido() {
		Fluid fluido = Build.Obj("fluid1", new Vector3(10, 0, 0)).AddComponent<Fluid>();
		fluido.dimensions = FluidAxes.XY;
		fluido.broadPhaseSize = 48;
		//Particulas pequenas y separadas: el chorro sigue un arco
		fluido.smoothingDistance = 0.1f;
		Build.Set(fluido, "m_ParticleMass", MASA);
		return fluido;
	}

	/// <summary>The captain on layer 1 (ControladorTouch's mask), the aim pivot with the arrow and the emitter, and the sight.</summary>
	static void Capitan(Fluid fluido, MeshRenderer fondo) {
		GameObject capitan = Build.Quad("capitan", capitanPos, 1.2f, 1.8f, null, 1);
		MouseMira mira = Build.Obj("mira", capitanPos).AddComponent<MouseMira>();

		GameObject pivote = Build.Obj("apuntador", capitanPos, capitan.transform);
		pivote.transform.localEulerAngles = new Vector3(0, 90, 0);
		GameObject emisor = Build.Obj("emisor", pivote.transform.TransformPoint(new Vector3(0, 0, BOCA)), pivote.transform);
		FluidLineEmitter disparo = emisor.AddComponent<FluidLineEmitter>();
		Build.Set(disparo, "m_Fluid", fluido);
		disparo.emit = false;
		disparo.oneShotOnMax = true;
		Build.Set(disparo, "m_MaxParticles", 30);
		disparo.emission = 1;
		disparo.initialDelay = 0;
		disparo.particleLife = 2.5f;
		disparo.position = disparo.endPosition = Vector3.zero;
		disparo.force = Vector3.forward;

		// The arrow's art runs along its local x, which the rotation turns onto the pivot's forward.
		GameObject flecha = Build.Obj("flecha", capitanPos, pivote.transform);
		flecha.transform.localEulerAngles = new Vector3(0, -90, 0);
		Transform punta = Build.Quad("puntaFlecha", flecha.transform.TransformPoint(new Vector3(1.2f, 0, 0)), 0.4f, 0.4f, flecha.transform, 0, false).transform;
		Transform cuerpo = Build.Obj("cuerpoFlecha", flecha.transform.TransformPoint(new Vector3(0.7f, 0, 0)), flecha.transform).transform;
		Transform cuerpoHijo = Build.Quad("cuerpoFlechaHijo", cuerpo.position, 0.8f, 0.15f, cuerpo, 0, false).transform;
		flecha.SetActive(false);

		GameObject informacion = Build.Obj("informacion", capitanPos + new Vector3(0, 1.6f, 0));
		PesonajeSeguirMira seguir = pivote.AddComponent<PesonajeSeguirMira>();
		seguir.fluid = fluido;
		seguir.capitan = capitan.transform;
		seguir.puntaFlecha = punta;
		seguir.cuerpoFlecha = cuerpo;
		seguir.cuerpoFlechaHijo = cuerpoHijo;
		seguir.mouse = mira.transform;
		seguir.horizontal = Build.Obj("horizontal", informacion.transform.position, informacion.transform).transform;
		seguir.gradosNumero = Build.Text("gradosNumero", "00.00", informacion.transform.position + new Vector3(-0.6f, 0, 0), informacion.transform);
		seguir.fuerzaNumero = Build.Text("fuerzaNumero", "27 %", informacion.transform.position + new Vector3(0.6f, 0, 0), informacion.transform);
		informacion.SetActive(false);

		ControladorTouch control = capitan.AddComponent<ControladorTouch>();
		control.fluidInspector = fluido;
		control.flecha = flecha;
		control.informacion = informacion;
		control.backG = fondo;
	}

	/// <summary>As many germs as the level asks, on the arcs of two aims (three from level 3), so that one aimed shot sweeps a row.</summary>
	static void Bacterias(int cuantas, int nivel) {
		if (!quinientos) {
			quinientos = Engine.Prefab("500");
			quinientos.AddComponent<TextMesh>().text = "500";
		}
		TextAsset hoja = Build.TextAsset("Bacterias.xml");
		int arcosUsados = nivel < 3 ? 2 : 3;
		for (int i = 0; i < cuantas; i++) {
			int arco = i % arcosUsados;
			GameObject bacteria = Build.Quad("Bacteria" + (i + 1), EnArco(arco, xEnArco[arco, i / arcosUsados]), 1, 1, null, 0, false);
			bacteria.AddComponent<SphereCollider>().radius = 0.5f;
			AnimationXMLComponentEnhanced animacion = bacteria.AddComponent<AnimationXMLComponentEnhanced>();
			animacion.animationsXMLFile = hoja;
			animacion.ciclosPorFrame = 12;
			bacteria.AddComponent<BacteriaController>().prefabAnimacion500 = quinientos.transform;
		}
	}

	/// <summary>The point at x of the shot's path for an aim: from the muzzle at the force PesonajeSeguirMira gives (850 per unit of aim distance), under gravity, a frame at a time.</summary>
	static Vector3 EnArco(int arco, float x) {
		float angulo = arcos[arco, 0] * Mathf.Deg2Rad;
		Vector3 dir = new Vector3(Mathf.Cos(angulo), Mathf.Sin(angulo), 0);
		Vector3 boca = capitanPos + dir * BOCA;
		Vector3 v = dir * (850 * arcos[arco, 1] / (60 * MASA));
		float t = (x - boca.x) / v.x, dt = 1 / 60f;
		return new Vector3(x, boca.y + v.y * t - 9.81f * t * (t + dt) / 2, 0);
	}

	/// <summary>NivelController with its end panel `Cuadrox` and instructions, both in front of the main camera.</summary>
	static NivelController Controlador(Transform camara) {
		Vector3 frente = camara.position + new Vector3(0, 0, 3);
		GameObject cuadro = Build.Quad("Cuadrox", frente, 8, 7, camara, 0, false);
		GameObject ganaste = Build.Text("ganaste", "Ganaste", frente + new Vector3(0, 2.6f, -0.1f), cuadro.transform).gameObject;
		GameObject perdiste = Build.Text("perdiste", "Perdiste", frente + new Vector3(0, 2.6f, -0.1f), cuadro.transform).gameObject;
		ganaste.SetActive(false);
		perdiste.SetActive(false);
		Build.Text("Puntosx", "0", frente + new Vector3(0, 1.2f, -0.1f), cuadro.transform);
		Build.Text("Bonusx", "", frente + new Vector3(0, 0.3f, -0.1f), cuadro.transform);

		GameObject control = Build.Obj("NivelController", Vector3.zero);
		NivelController nivel = control.AddComponent<NivelController>();
		for (int j = 0; j < 3; j++) {
			nivel.jabones[j] = Build.Quad("jabon" + (j + 1), frente + new Vector3(-1.5f + 1.5f * j, -0.9f, -0.1f), 1, 1, cuadro.transform, 0, false);
			nivel.jabones[j].SetActive(false);
		}
		nivel.cuadro = cuadro;
		nivel.ganaste = ganaste;
		nivel.perdiste = perdiste;
		nivel.atras = Boton("atras", frente + new Vector3(-2.2f, -2.6f, -0.1f), cuadro.transform);
		nivel.reload = Boton("reload", frente + new Vector3(0, -2.6f, -0.1f), cuadro.transform);
		nivel.adelante = Boton("adelante", frente + new Vector3(2.2f, -2.6f, -0.1f), cuadro.transform);

		GameObject instrucciones = Build.Quad("cuadroInstrucciones", frente + new Vector3(0, 0, 0.5f), 8, 6, camara, 0, false);
		instrucciones.AddComponent<Animation>().clip = new AnimationClip("Instrucciones");
		GameObject cerrar = Build.Quad("cerrar", frente + new Vector3(3.4f, 2.4f, 0.4f), 0.8f, 0.8f, instrucciones.transform);
		cerrar.GetComponent<Collider>().enabled = false;
		instrucciones.SetActive(false);
		nivel.cuadroInstrucciones = instrucciones;
		nivel.cerrar = cerrar.GetComponent<Renderer>();

		nivel.textoPuntos = Build.Text("textoPuntos", "0", new Vector3(2, 24, 0), null, Scenes.GUI);
		nivel.pointsSound = Build.Clip("puntos");
		nivel.soapSound = Build.Clip("jabon");
		return nivel;
	}

	/// <summary>A panel button: renderer and collider off until NivelController enables them; BotonPanel acts on the tap.</summary>
	static Renderer Boton(string name, Vector3 position, Transform cuadro) {
		GameObject boton = Build.Quad(name, position, 1.4f, 0.9f, cuadro);
		boton.GetComponent<Collider>().enabled = false;
		boton.AddComponent<BotonPanel>();
		return boton.GetComponent<Renderer>();
	}

	/// <summary>`cartuchos`: the five tanks in the GUI camera's view, each with its sheet and a child Animation.</summary>
	static GameObject Cartuchos() {
		GameObject cartuchos = Build.Obj("cartuchos", new Vector3(5, 24, 0), null, Scenes.GUI);
		TextAsset hoja = Build.TextAsset("Cartucho.xml");
		AudioClip sonido = Build.Clip("cartucho");
		for (int i = 1; i <= 5; i++) {
			GameObject cartucho = Build.Quad("Cartucho" + i, new Vector3(4 + 0.7f * i, 24, 0), 0.6f, 0.8f, cartuchos.transform, Scenes.GUI, false);
			cartucho.AddComponent<AnimationXMLComponentEnhanced>().animationsXMLFile = hoja;
			CartuchoController control = cartucho.AddComponent<CartuchoController>();
			control.noDeCartucho = i;
			control.cartridge = sonido;
			Build.Obj("CartuchoPuntos" + i, cartucho.transform.position, cartucho.transform, Scenes.GUI).AddComponent<Animation>().clip = new AnimationClip("Cartucho_Puntos");
		}
		return cartuchos;
	}
}
