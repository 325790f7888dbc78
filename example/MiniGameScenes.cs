using UnityEngine;

/// <summary>
/// The four mini-games and the OnGUI menu, built as their scenes would hold them. What a player taps
/// is named for what a person sees on it: the tiles `numero1`..`numero10` (by the number they answer),
/// the cards `ficha0`..`ficha5`, the germs `bacteria<N>` (by the number or picture they show).
/// </summary>
public static class MiniGameScenes {
	// SonidoController's clips, by the index the games play.
	static readonly string[] sonidos = {"deslizar", "ficha", "tic", "encima", "pareja", "palomas", "error", "incorrecto", "correcto",
		"victoria", "bienHecho", "intentaloDeNuevo", "estupendo", "excelente", "pruebaOtraVez", "vamosYoSeQuePuedes", "fantastico"};

	public static void Register () {
		Engine.RegisterScene("Aritmetica", AritmeticaScene);
		Engine.RegisterScene("Memoria", MemoriaScene);
		Engine.RegisterScene("Visual", VisualScene);
		Engine.RegisterScene("Lenguaje", LenguajeScene);
		Engine.RegisterScene("Menu", () => new GameObject("Menu").AddComponent<Menu>());
	}

	static void AritmeticaScene () {
		TextAsset hoja = Build.TextAsset("Aritmetica.xml");
		Comun();
		Aritmetica juego = new GameObject("Aritmetica").AddComponent<Aritmetica>();
		juego.numeros = new Ficha[10];
		juego.positions = new Transform[13];
		for (int x = 0; x < 10; x++) {
			Vector3 p = new Vector3(-8 + 4 * (x % 5), x < 5 ? -3.5f : -6.5f, 0);
			juego.positions[x] = Build.Obj("posicion" + x, p).transform;
			// Tile x answers x+1; it waits below the screen until the game deals it.
			juego.numeros[x] = NuevaFicha("numero" + (x + 1), new Vector3(p.x, -12, 0), 2.5f, hoja, 2, true);
		}
		juego.positions[10] = Build.Obj("posicion10", new Vector3(-4, 3.5f, 0)).transform;
		juego.positions[11] = Build.Obj("posicion11", new Vector3(4, 3.5f, 0)).transform;
		juego.positions[12] = Build.Obj("posicion12", new Vector3(0, 0.5f, 0)).transform;
		// The hand frame is its count minus one.
		juego.mano1 = NuevaFicha("mano1", new Vector3(-4, 12, 0), 4, hoja, 3, false);
		juego.mano2 = NuevaFicha("mano2", new Vector3(4, 12, 0), 4, hoja, 4, false);
		Ficha[] palomas = Palomas(hoja);
		juego.paloma0 = palomas[0];
		juego.paloma1 = palomas[1];
		juego.palomaDummy = palomas[2];
		juego.paloma0Atlas = palomas[0].bacAnim;
	}

	static void MemoriaScene () {
		TextAsset hoja = Build.TextAsset("Memoria.xml");
		Comun();
		MemoriaController juego = new GameObject("Memoria").AddComponent<MemoriaController>();
		juego.fichas = new Ficha[6];
		AnimationClip go = new AnimationClip("FichaGo"), vuelta = new AnimationClip("FichaReturn");
		for (int x = 0; x < 6; x++) {
			// The face is the AtlasController's frame (the germ kind); the Animation turns the card.
			Ficha f = NuevaFicha("ficha" + x, new Vector3(-16, 0, 0), 3, hoja, 5, true);
			f.isForMem = true;
			f.goAnim = go;
			f.returnAnim = vuelta;
			f.gameObject.AddComponent<Animation>().clip = go;
			juego.fichas[x] = f;
		}
		GameObject timer = Build.Obj("timer", new Vector3(0, 0.5f, -1));
		Hoja(timer, 3, hoja);
		juego.timer = timer.AddComponent<AtlasController>();
		juego.timer.myIndex = 2;
		Ficha[] palomas = Palomas(hoja);
		juego.paloma0 = palomas[0];
		juego.paloma1 = palomas[1];
		juego.palomaDummy = palomas[2];
		juego.paloma0Atlas = palomas[0].bacAnim;
	}

	static void VisualScene () {
		TextAsset hoja = Build.TextAsset("Visual.xml");
		ControladorVisual juego = new GameObject("ControladorVisual").AddComponent<ControladorVisual>();
		Capitan(juego, hoja);
		juego.bacteriaPrefab = Bacteria(hoja);
		juego.bacteriaPrefab.gameObject.AddComponent<Bacterias>().sonido = Build.Clip("burbuja");
		juego.sonidos = Clips("correcto", "incorrecto", "titulo", "salida", "aplausos");
	}

	static void LenguajeScene () {
		TextAsset hoja = Build.TextAsset("Lenguaje.xml");
		ControladorJuego juego = new GameObject("ControladorJuego").AddComponent<ControladorJuego>();
		Capitan(juego, hoja);
		juego.numeroPrefab = Bacteria(hoja);
		juego.numeroPrefab.gameObject.AddComponent<BacteriaNumero>().sonido = Build.Clip("burbuja");
		juego.sonidos = Clips("correcto", "incorrecto", "titulo", "salida", "aplausos", "boing");
	}

	// The main camera, seeing x -10.7..10.7, y -8..8; and the SonidoController with its clips.
	static void Comun () {
		Build.Camera("Main Camera", new Vector3(0, 0, -20), 8, -1, "MainCamera");
		new GameObject("SonidoController").AddComponent<SonidoController>().clips = Clips(sonidos);
	}

	// The birds of a won round: paloma0 (its frame changes after the first), paloma1 and the dummy.
	static Ficha[] Palomas (TextAsset hoja) {
		return new Ficha[] {
			NuevaFicha("paloma0", new Vector3(-14, 1, -2), 2, hoja, 6, false),
			NuevaFicha("paloma1", new Vector3(14, 1, -2), 2, hoja, 6, false),
			NuevaFicha("palomaDummy", new Vector3(0, 12, -2), 2, hoja, 6, false)};
	}

	// A Ficha showing row `fila` of AtlasController's list through its sheet; a tappable one has a collider.
	static Ficha NuevaFicha (string name, Vector3 position, float size, TextAsset hoja, int fila, bool tocable) {
		GameObject go = Build.Obj(name, position);
		Hoja(go, size, hoja);
		AtlasController atlas = go.AddComponent<AtlasController>();
		atlas.myIndex = fila;
		Ficha f = go.AddComponent<Ficha>();
		f.bacAnim = atlas;
		if (tocable) {
			f.coll = go.AddComponent<SphereCollider>();
			f.coll.radius = size / 2;
		}
		return f;
	}

	// A size x size quad on go that shows the frames of a sprite sheet.
	static AnimationXMLComponentEnhanced Hoja (GameObject go, float size, TextAsset hoja) {
		go.AddComponent<MeshFilter>().mesh = Build.QuadMesh(size, size);
		go.AddComponent<MeshRenderer>();
		AnimationXMLComponentEnhanced a = go.AddComponent<AnimationXMLComponentEnhanced>();
		a.animationsXMLFile = hoja;
		return a;
	}

	// The germ prefab of Visual and Lenguaje (the game adds its script), named by NombrePorNumero once placed.
	static AnimationXMLComponentEnhanced Bacteria (TextAsset hoja) {
		GameObject go = Engine.Prefab("bacteria");
		go.AddComponent<SphereCollider>().radius = 1.25f;
		go.AddComponent<NombrePorNumero>();
		return Hoja(go, 2.5f, hoja);
	}

	// What the captain games share (same field names in ControladorVisual and ControladorJuego): the
	// camera, the sign, the title, the captain with his two mouths, the balloon, the badge and its slots.
	static void Capitan (MonoBehaviour juego, TextAsset hoja) {
		Build.Camera("Main Camera", new Vector3(0, 0, -20), 8, -1, "MainCamera");
		GameObject letrero = Engine.Prefab("letrero");
		letrero.transform.position = new Vector3(4.5f, 1.5f, -11);
		Build.Set(juego, "letreroPrefab", Hoja(letrero, 2, hoja));
		Build.Set(juego, "tituloPrefab", Engine.Prefab("titulo").transform);
		Build.Set(juego, "globoPrefab", Engine.Prefab("globo").transform);
		GameObject capitan = Engine.Prefab("capitan");
		TextAsset bocas = Build.TextAsset("BocaCapitan.xml");
		ControladorBoca boca = capitan.AddComponent<ControladorBoca>();
		boca.bocaFrases = Hoja(Build.Obj("bocaFrases", Vector3.zero, capitan.transform), 1.5f, bocas);
		boca.bocaNumeros = Hoja(Build.Obj("bocaNumeros", Vector3.zero, capitan.transform), 1.5f, bocas);
		boca.numerosAudio = Clips("uno", "dos", "tres", "cuatro", "cinco", "seis", "siete", "ocho", "nueve");
		boca.frasesAudio = Clips("bienHecho", "estupendo", "excelente", "fantastico", "intentaloDeNuevo", "pruebaOtraVez", "vamosYoSeQuePuedes");
		Build.Set(juego, "capitanPrefab", capitan.transform);
		GameObject correcto = Engine.Prefab("correcto");
		correcto.transform.position = new Vector3(0, -5, -12);
		correcto.AddComponent<Correcto>().cheers = Build.Clip("aplausos");
		Build.Set(juego, "correctoPrefab", correcto.transform);
		Build.Set(juego, "correctoOff", new Transform[] {
			Build.Quad("correctoOff0", new Vector3(-9, 6.5f, -8), 1.5f, 1.5f, null, 0, false).transform,
			Build.Quad("correctoOff1", new Vector3(-7, 6.5f, -8), 1.5f, 1.5f, null, 0, false).transform});
	}

	static AudioClip[] Clips (params string[] names) {
		AudioClip[] clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++) clips[i] = Build.Clip(names[i]);
		return clips;
	}
}

/// <summary>
/// Names a placed germ after the number or picture it shows ("bacteria3"), as a person tells them
/// apart; the game's copies all carry the prefab's name.
/// </summary>
public class NombrePorNumero : MonoBehaviour {
	void Start () {
		Bacterias b = GetComponent<Bacterias>();
		name = "bacteria" + (b ? b.numero : GetComponent<BacteriaNumero>().numero);
	}
}
