/*
 * Cartridge display that loops its animation from Start; Eliminar hides it when its number is
 * above NivelController's tanquesActuales, and SumarPuntosCartucho plays a sound and a child
 * animation and hides it when its number equals that count.
 */
using UnityEngine;

public class CartuchoController : MonoBehaviour {
	
	private string animacion = "Cartucho_Animado";
	private AnimationXMLComponentEnhanced componenteDeAnimacion;
    public int noDeCartucho;
    public AudioClip cartridge;
	
	// Use this for initialization
	void Start () {
		componenteDeAnimacion = transform.GetComponent<AnimationXMLComponentEnhanced>();
		componenteDeAnimacion.Play(animacion, 20);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void Eliminar() {
		// With tanquesActuales at 2, cartridge 3 hides while cartridges 1 and 2 stay visible.
		if(noDeCartucho > NivelController.instance.tanquesActuales) {
			renderer.enabled = false;
		}
	}
	
	void SumarPuntosCartucho () {

		if(noDeCartucho == NivelController.instance.tanquesActuales) {
            AudioSource.PlayClipAtPoint(cartridge, Vector3.zero);
			GetComponentInChildren<Animation>().Play();
			renderer.enabled = false;
		}
	}
}
