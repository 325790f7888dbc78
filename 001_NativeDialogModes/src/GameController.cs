using UnityEngine;

/// <summary>
/// The game's controller: one instance that lives across level loads (a second one destroys
/// itself). A scene that is played first must hold it (the level select "Niveles" does). It takes
/// the level being played from the loaded scene's name "Nivel-N", names the PlayerPrefs keys and
/// acts on the buttons' taps: the level buttons (ActivarMenus, named "NivelN") and the level
/// panel's `adelante`, `atras` and `reload` (BotonPanel).
/// </summary>
public class GameController : MonoBehaviour {
	public static GameController instance;
	
	//Nivel que se juega, de 1 a 6
	public int nivelEscogido;
	
	//Llaves de PlayerPrefs; NIVEL_MAX es la que leen los minijuegos
	public string ESTRELLAS_POR_NIVEL = "EstrellasPorNivel";
	public string INSTRUCCIONES = "Instrucciones";
	public string SCORE_NIV = "ScoreNiv";
	public string NIVEL_MAX = "UltimoNivel";
	
	void Awake () {
		if (instance) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		if (PlayerPrefs.GetString(ESTRELLAS_POR_NIVEL) == "")
			PlayerPrefs.SetString(ESTRELLAS_POR_NIVEL, "000000");
		if (PlayerPrefs.GetString(INSTRUCCIONES) == "")
			PlayerPrefs.SetString(INSTRUCCIONES, false.ToString());
		LeerNivel();
	}
	
	// Unity sends no OnLevelWasLoaded for the first scene, and the level buttons wake only after
	// Awake.
	void Start () {
		OnLevelWasLoaded(0);
	}
	
	void OnLevelWasLoaded (int nivel) {
		if (instance != this) return;
		LeerNivel();
		
		// Los botones de los niveles ganados y el siguiente
		if (Application.loadedLevelName == "Niveles") {
			for (int i = 1; i <= Mathf.Min(PlayerPrefs.GetInt(NIVEL_MAX) + 1, 6); i++)
				GameObject.Find("Nivel" + i).GetComponent<ActivarMenus>().Activar();
		}
	}
	
	void LeerNivel () {
		if (Application.loadedLevelName.StartsWith("Nivel-"))
			nivelEscogido = int.Parse(Application.loadedLevelName.Substring(6));
	}
	
	public void AccionConBotones (Component boton) {
		switch (boton.name) {
			case "adelante":
				Application.LoadLevel("Nivel-" + (nivelEscogido + 1));
				break;
			case "atras":
				Application.LoadLevel("Niveles");
				break;
			case "reload":
				Application.LoadLevel(Application.loadedLevelName);
				break;
			default:
				Application.LoadLevel("Nivel-" + boton.name.Substring(5, 1));
				break;
		}
	}
}
