using UnityEngine;

/// <summary>
/// A button of a level's end panel: a scene puts it on `adelante`, `atras` and `reload` (inside
/// `Cuadrox`), beside their Renderer and a Collider that starts disabled (NivelController enables
/// both when the button applies), where a ray through Camera.main at the tap meets it. The panel
/// starts inactive, so DisplayInputsManager, which registers colliders only at its Start, never
/// sees it; the tap comes as the engine's OnMouseUpAsButton and is handed to GameController as
/// ActivarMenus.OnInputUp hands its own.
/// </summary>
public class BotonPanel : MonoBehaviour {
	void OnMouseUpAsButton() {
		GameController.instance.AccionConBotones(this);
	}
}
