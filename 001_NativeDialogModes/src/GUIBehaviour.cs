using UnityEngine;

/// <summary>
/// Base for GUI controllers that share fade and pop-out closing.
/// </summary>
public abstract class BuiltBehaviour : MonoBehaviour {

	protected bool _active = false;
	public bool active{
		get{ return _active;}
	}
	
	[SerializeField]
	protected BackgroundType backgroundType;
	protected bool seal;
	
	protected Color startColor = new Color(1,1,1,0);
	protected Color endColor = new Color(1,1,1,1);
	
	//
	// This method ensure the correct order of the buttons when created.
	// It has to be called just after an Instance.
	//
	virtual public void Init(GUIController controller){}
	
	//
	// Method that ensures correct background elements
	// for different right and left side actions.
	//
	protected void SetGUIGroupSettings(GUIGroup guiGroup){
		GUIController controller = GUIController.instance;
		
		// Pushes a depth one below the current top, then assigns the group the level below that.
		controller.guiStack.Push(controller.guiStack.Peek()-1);
		guiGroup.SetOnGUI(controller.guiStack.Peek()-1);
		
		//Fix for push popout
		if (GetType() != typeof(PopDialog))
			guiGroup.guiColor = new Color(1,1,1,0);
			
	}
	
	// Method that contain the general fade out all user controllers had to use.
	protected void FadeOutController(){
		
		GUIController controller = GUIController.instance;
		
		// Fades to the transparent start colour, with EndGUI passed as the callback.
		StartCoroutine(GUIController.FadeOut(controller.guiGroup,
							startColor,
							new GUIController.VoidMethod(controller.EndGUI)));
		// Cleared when closing begins, not when the fade ends.
		seal = false;
	}
	
	// Method that contain the general PopOut all user controllers had to use
	protected void PopOutController(){
		
		GUIController controller = GUIController.instance;
		GUIController.PopOut(controller.guiGroup,
								startColor,
								new GUIController.VoidMethod(controller.EndGUI));
		seal = false;
	}
}

/// <summary>
/// Base for scripts that react to GUI loading and button presses; both hooks do nothing by default.
/// </summary>
public class GUIBehaviour : MonoBehaviour {
	
	//
	// Script that extends this one basicly use this to know
	// when the whole gui is already loaded and then start the
	// start up character animation
	//
	virtual public void OnStart(){}
	
	// Method used to get button name from scripts that extends this one
	virtual public void OnButtonDown(string guiButtonName){}
}
