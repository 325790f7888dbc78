/*
 * Level-select button that starts locked and, once unlocked through Activar, shows one jabones
 * object per star saved for its level; releases are passed to GameController.AccionConBotones.
 */
using UnityEngine;

public class ActivarMenus : MonoBehaviour {
	private Renderer m_renderer;
	
	public GameObject[] jabones = new GameObject[3];
	
	public Texture bloqueadoTexture;
	public Texture desbloqueadoTexture;
	
	private int nivel;
	
	void Awake () {
		m_renderer = renderer;
		
		m_renderer.sharedMaterial.SetTexture("_MainTex", bloqueadoTexture);
		// The level number is the single digit at index 5 of the object's name, so a name whose
		// sixth character is '4' gives nivel 4.
		nivel = int.Parse(name.Substring(5,1));
	}
	
	public void OnInputUp() {
		GameController.instance.AccionConBotones(this);
	}
	
	public void Activar() {
		m_renderer.sharedMaterial.SetTexture("_MainTex", desbloqueadoTexture);
		GetComponent<Collider>().enabled = true;
		
		// The star count is the digit at index nivel-1 of the saved string, so nivel 2 reads the
		// second character; a '2' turns on jabones[0] and jabones[1], and a '0' turns on none.
		for(int i=1; i <= int.Parse(PlayerPrefs.GetString(GameController.instance.ESTRELLAS_POR_NIVEL)[nivel-1].ToString()); i++) {		
			jabones[i-1].SetActive(true);
		}
	}
}
