/*
 * Runs a shared backdrop behind dialogs. A single GUIController, found or created on demand
 * through instance, owns a GUIGroup drawn at depth 1000 whose first two textures are the regular
 * and faded backgrounds. Dialogs register by name in guiBehavioursTable, and StartGUI(name) hands
 * control to their Init. The other StartGUI overloads and StartPopGUI pick a background, push
 * CONTROLLER_GD on guiStack, and raise the backdrop's alpha either by fading or at once. EndGUI
 * fades out, and then ResetRemoveGUI hides the textures, stops drawing and pops the stack.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUIGroup))]
public class GUIController : MonoBehaviour
{
	public const int CONTROLLER_GD = 1000;
	private static GUIController _instance;
	
	[HideInInspector]
	public GUIGroup guiGroup;
	[HideInInspector]
	public int defaultNamed;
	
	private ControllerState _state;
	/// <summary>
	/// Alpha added or removed per frame. Fading from 0 up to endColor's 0.388 takes ten frames:
	/// nine steps reach 0.36, and the tenth lands on 0.4, overshooting the target.
	/// </summary>
	private static float fadingSpeed = 0.04f;
	private Color startColor = new Color(1f, 1f, 1f, 0f);
	private Color endColor = new Color(1f, 1f, 1f, 0.388f);
	private Color slightEndColor = new Color(1f, 1f, 1f, 0.188f);

	public Hashtable guiBehavioursTable = new Hashtable();
	public System.Collections.Generic.Stack<int> guiStack = new System.Collections.Generic.Stack<int>();

	public delegate void VoidMethod();
	
	/// <summary>
	/// Reuses the cached controller, otherwise searches the scene, otherwise creates a new
	/// GameObject. RequireComponent makes AddComponent attach a GUIGroup as well, which Awake then
	/// picks up.
	/// </summary>
	public static GUIController instance
	{

		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(GUIController)) as GUIController;
			}
			
			if(_instance == null)
				_instance = new GameObject("GUIController").AddComponent<GUIController>();
			
			return _instance;
		}
		
	}
	
	public ControllerState state
	{
		get
		{
			return _state;
		}
	}
	
	private void OnApplicationQuit()
	{
		_instance = null;
		defaultNamed = 0;
	}
	
	void Awake()
	{
		_state = ControllerState.IDLE;
		defaultNamed = 0;
		
		guiGroup = GetComponent<GUIGroup>();
		
		guiGroup.guiDepth = CONTROLLER_GD;
	}
	
	void Start()
	{
		
	}
	
	/// <summary>
	/// Every case registers the group for drawing at CONTROLLER_GD and resets alpha to 0, so the
	/// next fade or pop starts from transparent. The faded and NONE cases index guiTextures[1], so
	/// the group needs at least two textures.
	/// </summary>
	public void SetBackgroundSettings(BackgroundType bgType)
	{
		switch(bgType)
		{
			
		case BackgroundType.REGULAR_BACKGROUND:
			guiGroup.SetOnGUI(CONTROLLER_GD);
			guiGroup.guiColor = startColor;
			guiGroup.guiTextures[0].enabled = true;
			break;
			
		case BackgroundType.FADED_BACKGROUND:
			guiGroup.SetOnGUI(CONTROLLER_GD);
			guiGroup.guiColor = startColor;
			guiGroup.guiTextures[1].enabled = true;
			break;
			
		case BackgroundType.NONE:
			guiGroup.SetOnGUI(CONTROLLER_GD);
			guiGroup.guiColor = startColor;
			guiGroup.guiTextures[0].enabled = false;
			guiGroup.guiTextures[1].enabled = false;
			break;
			
		}

	}
	
	public void StartGUI(BackgroundType bgType)
	{
		SetBackgroundSettings(bgType);
		guiStack.Push(CONTROLLER_GD);
		StartCoroutine(GUIController.FadeIn(guiGroup, endColor, null));
	}
		
	public void StartGUI(BackgroundType bgType, VoidMethod method)
	{
		SetBackgroundSettings(bgType);
		guiStack.Push(CONTROLLER_GD);
		StartCoroutine(GUIController.FadeIn(guiGroup, endColor, method));
	}
	
	/// <summary>
	/// Unlike StartGUI, sets the backdrop straight to alpha 0.188 and runs method before returning.
	/// </summary>
	public void StartPopGUI(BackgroundType bgType, VoidMethod method)
	{
		SetBackgroundSettings(bgType);
		guiStack.Push(CONTROLLER_GD);
		GUIController.PopIn(guiGroup, slightEndColor, method);
	}
    
    
    /// <summary>
    /// Falls back to a regular-background StartGUI when nothing is registered under behaviourName.
    /// </summary>
    public void StartGUI(string behaviourName)
    {
		BuiltBehaviour bb = guiBehavioursTable[behaviourName] as BuiltBehaviour;
		
		if(bb == null)
		{
			Debug.LogWarning("GUI Behaviour " + behaviourName + " not found.");
            print(guiBehavioursTable.ContainsKey("ObjetivoNivel1_Dialog"));
			StartGUI(BackgroundType.REGULAR_BACKGROUND);
		}
		else
		{
			bb.Init(this);
		}
	}
	
	public void SetToIdle()
	{
		_state = ControllerState.IDLE;
	}
	
	public void SetToFading()
	{
		_state = ControllerState.FADING;
	}
	
	public void EndGUI()
	{
		StartCoroutine(GUIController.FadeOut(guiGroup, startColor, ResetRemoveGUI));
	}
	
	/// <summary>
	/// Pops the entry pushed when the GUI started; Stack.Pop throws InvalidOperationException on an
	/// empty stack.
	/// </summary>
	private void ResetRemoveGUI()
	{
		foreach(GUITextureSimple gts in guiGroup.guiTextures)
		{
			gts.enabled = false;
		}
		
		guiGroup.RemoveOnGUI();
		guiGroup.guiColor = startColor;
		guiStack.Pop();
		_state = ControllerState.IDLE;
	}
	
	public static IEnumerator FadeIn(GUIGroup guiGroup, Color endColor, VoidMethod method)
	{
		while(guiGroup.guiColor.a < endColor.a)
		{
			guiGroup.guiColor += new Color(0f, 0f, 0f, fadingSpeed);
			
			// FADING is set only when a callback is pending, so a fade with a null method does not
			// itself block button presses.
			if(method != null)
			    GUIController.instance.SetToFading();
			
			yield return new WaitForEndOfFrame();
		}
		
		// State returns to IDLE before the callback runs, so the callback can start another fade.
		GUIController.instance.SetToIdle();
		
		if(method != null)
			method();
	}
	
	public static IEnumerator FadeOut(GUIGroup guiGroup, Color startColor, VoidMethod method)
	{
		while(guiGroup.guiColor.a > startColor.a)
		{
			guiGroup.guiColor -= new Color(0f, 0f, 0f, fadingSpeed);
			
			if(method != null)	
				GUIController.instance.SetToFading();
			
			yield return new WaitForEndOfFrame();
		}
		
		GUIController.instance.SetToIdle();
		
		if(method != null)
			method();
	}
	
	public static void PopIn(GUIGroup guiGroup, Color endColor, VoidMethod method)
	{
		guiGroup.guiColor = endColor;
		GUIController.instance.SetToIdle();
		
		if(method != null)
			method();
	}
	
	public static void PopOut(GUIGroup guiGroup, Color startColor, VoidMethod method)
	{
		guiGroup.guiColor = startColor;
		GUIController.instance.SetToIdle();
		
		if(method != null)
			method();
	}
}
