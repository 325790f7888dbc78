/*
 * Shows a dialog GUIGroup instantly rather than by fading. The dialog registers in the
 * controller's table under its GameObject name and is started through
 * GUIController.StartGUI(name). It closes when a listed name, Close or Accept is pressed while the
 * controller is idle.
 */
using UnityEngine;

public class PopDialog : BuiltBehaviour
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
		// StartPopGUI calls PopInDialog synchronously, so the group is already at endColor before
		// SetGUIGroupSettings runs.
		controller.StartPopGUI(backgroundType, PopInDialog);
		SetGUIGroupSettings(mainGuiGroup);
	}
		
	// Use this for initialization
	void Awake()
	{
		// Hashtable.Add throws on a duplicate key, so two dialogs on GameObjects with the same
		// name cannot both register.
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
				seal = true;
                PopOutDialog();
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
	                PopOutDialog();
				}
			}
		}
	}
	
	private void PopInDialog()
	{
        GUIController.PopIn(mainGuiGroup, endColor, null);
	}
	
	private void PopOutDialog()
	{
		// PopOut runs ResetRemoveGuiGroup immediately, so the stack pop and PopOutController
		// happen before _active is cleared.
		GUIController.PopOut(mainGuiGroup, startColor, ResetRemoveGuiGroup);
		_active = false;
	}
	
	private void ResetRemoveGuiGroup()
	{
		mainGuiGroup.RemoveOnGUI();
		mainGuiGroup.guiColor = startColor;
		GUIController.instance.guiStack.Pop();
		PopOutController();
	}
}
