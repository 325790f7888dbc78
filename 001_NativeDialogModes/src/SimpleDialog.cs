/*
 * Fading counterpart of PopDialog. It registers by GameObject name, and Init fades in the
 * controller's backdrop and then, from that fade's callback, the dialog group. Pressing a listed
 * name, Close or Accept while idle fades the group out and unwinds it.
 */
using UnityEngine;

[System.Serializable]
public class SimpleDialog : BuiltBehaviour
{
	[SerializeField]
	private GUIGroup mainGuiGroup;
	[SerializeField]
	private string[] closeAcceptButtonNames;
	
	private string behaviourName = "default";

	public override void Init(GUIController controller)
	{
		_active = true;
		controller.SetBackgroundSettings(backgroundType);
		// The backdrop fade passes a callback, so the controller is FADING and ignores clicks for
		// ten frames; FadeInDialog's own fade passes null and does not block them.
		controller.StartGUI(backgroundType, FadeInDialog);
		SetGUIGroupSettings(mainGuiGroup);
	}
		
	// Use this for initialization
	void Awake()
	{
		GUIController.instance.guiBehavioursTable.Add(this.gameObject.name, this);
		AddButtonEvents();
	}
	
	private void AddButtonEvents()
	{
		mainGuiGroup.PressedButton += SetButtonEvents;
	}
	
	private void SetButtonEvents(string guiButtonName)
	{
		foreach(string gStringName in closeAcceptButtonNames)
		{
			if(seal == false && guiButtonName == gStringName && GUIController.instance.state == ControllerState.IDLE)
			{
				// Once seal is true, this check and the Close/Accept check below ignore every
				// later press until something resets it.
				seal = true;
                FadeOutDialog();
				return;
			}
		}
		
		if(seal == false)
		{
			if(guiButtonName == "Close" || guiButtonName == "Accept")
			{
				if(GUIController.instance.state == ControllerState.IDLE)
				{
					seal = true;
	                FadeOutDialog();
				}
			}
		}
	}
	
	private void FadeInDialog()
	{
        StartCoroutine(GUIController.FadeIn(mainGuiGroup, endColor, null));
	}
	
	private void FadeOutDialog()
	{
		StartCoroutine(GUIController.FadeOut(mainGuiGroup, startColor, ResetRemoveGuiGroup));
		// Cleared immediately while the fade-out coroutine is still running; ResetRemoveGuiGroup
		// follows only after alpha drops to startColor's.
		_active = false;
	}
	
	private void ResetRemoveGuiGroup()
	{
		mainGuiGroup.RemoveOnGUI();
		mainGuiGroup.guiColor = startColor;
		GUIController.instance.guiStack.Pop();
		FadeOutController();
	}
}
