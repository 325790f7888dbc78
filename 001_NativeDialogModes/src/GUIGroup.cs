/*
 * Holds one panel of immediate-mode GUI elements and draws them with a shared colour and depth.
 * Start subscribes every GUIBehaviour on the same GameObject to Started and PressedButton. It then
 * gathers buttons, labels, custom labels and textures into one list sorted by depth, and raises
 * Started. Drawing happens only between SetOnGUI, which hooks OnGUILoop into OnGUI, and
 * RemoveOnGUI; GUIController and the dialogs toggle these and animate guiColor's alpha. OnGUILoop
 * sizes each element from its SimplifiedRect, either in pixels or as screen fractions, and
 * forwards button clicks by name only while the controller is IDLE.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// OnGUI and the other messages also run in edit mode, so a group hooked by SetOnGUI draws outside
/// play mode.
/// </summary>
[ExecuteInEditMode]
public class GUIGroup : MonoBehaviour
{
	public delegate void StartHandler();
	public delegate void PressButtonHandler(string guiButtonName);
	
	private delegate void VoidDelegate();
	
	public event StartHandler Started;
	public event PressButtonHandler PressedButton;
	
	public GUIStyle buttonsStyle;
	public bool editorVisible = true;
	[HideInInspector]
	public int guiDepth;
	/// <summary>
	/// Copied into GUI.color at the start of each OnGUILoop, so changing its alpha fades every
	/// element of the group together.
	/// </summary>
	public Color guiColor = new Color(1f, 1f, 1f, 1f);
	
	public GUIButton[] guiButtons;
	public GUILabel[] guiLabels;
	public GUILabelCustom[] guiCustomLabels;
	public GUITextureSimple[] guiTextures;
	
	/// <summary>
	/// Filled only in Start, so elements added to the arrays afterwards are not drawn.
	/// </summary>
	private List<IGUIElement> guiElements = new List<IGUIElement>();
	/// <summary>
	/// Frame number last seen by DistinctFrameCount; -1 guarantees the first call reports a new
	/// frame.
	/// </summary>
	private int lastFrameCount = -1;
	
	private VoidDelegate GUIDelegate;
	
	/// <summary>
	/// Gives each array one default element, so a new component starts with one of each kind.
	/// </summary>
	public GUIGroup()
	{
		guiButtons = new GUIButton[] { new GUIButton() };
		guiLabels = new GUILabel[] { new GUILabel() };
		guiCustomLabels = new GUILabelCustom[] { new GUILabelCustom() };
		guiTextures = new GUITextureSimple[] { new GUITextureSimple() };
	}
	
	#region "Alignment Calculations"
	/// <summary>
	/// TOP_LEFT is the only alignment, and every path returns rect unchanged.
	/// </summary>
	public static Rect AlignedRect(Rect rect, GUIElementAlignment alignment)
	{
		Rect returningRect;
		
		switch(alignment)
		{
		case GUIElementAlignment.TOP_LEFT:
			returningRect = rect;
			return returningRect;
		}
		
		returningRect = rect;
		return returningRect;
	}
	#endregion
	
	void Awake()
	{
		
		
	}
	
	void Start()
	{
		Component[] components = this.gameObject.GetComponents(typeof(Behaviour));
		Behaviour beh;

		foreach(Component comp in components)
		{

			beh = (Behaviour)comp;

			// Every GUIBehaviour on this GameObject is subscribed to both events, so all of them
			// receive each start and each pressed button name.
			if(beh is GUIBehaviour)
			{
				
				Started += ((GUIBehaviour)beh).OnStart;
				PressedButton += ((GUIBehaviour)beh).OnButtonDown;
				
			}
		}
		
		GUIController controller = FindObjectOfType(typeof(GUIController)) as GUIController;
		
		
		
		if(controller == null)
			controller = FindObjectOfType(typeof(GUIController)) as GUIController;
		
		// Only a warning is logged. Drawing still works, and GUIController.instance creates a
		// controller when a click checks its state.
		if(controller == null)
			Debug.LogWarning("There is no GUI Controller, GUI Groups will not order appropiately. Create a GUI Controller so the GUI Groups don't scramble.");
		
		if(guiButtons.Length > 0)
		{
			
			foreach(IGUIElement guiButton in guiButtons)
			{

				guiElements.Add(guiButton);
				
			}
		}
		
		if(guiLabels.Length > 0)
		{
			
			foreach(IGUIElement guiLabel in guiLabels)
			{

				guiElements.Add(guiLabel);
				
			}
		}
		
		if(guiCustomLabels.Length > 0)
		{
			
			foreach(IGUIElement guiCustomLabel in guiCustomLabels)
			{

				guiElements.Add(guiCustomLabel);
				
			}
		}
		
		if(guiTextures.Length > 0)
		{
			
			foreach(IGUIElement guiTexture in guiTextures)
			{

				guiElements.Add(guiTexture);
				
			}
		}
		
		if(guiElements.Count > 0)
		{
			// Sorted ascending so lower depths are drawn first. List.Sort is not stable, so
			// elements with equal depth may swap order.
			guiElements.Sort((gElementA, gElementB) => gElementA.depth.CompareTo(gElementB.depth));
		}
		
		// Raised once, after the handlers are subscribed and the element list is sorted.
		if(Started != null)
			Started();
	}
	
	/// <summary>
	/// Each call adds OnGUILoop again, so two calls without RemoveOnGUI run the loop twice per
	/// OnGUI event.
	/// </summary>
	public void SetOnGUI(int depth)
	{
		guiDepth = depth;
		GUIDelegate += OnGUILoop;
	}
	
	/// <summary>
	/// Drops every added OnGUILoop at once, however many SetOnGUI calls were made.
	/// </summary>
	public void RemoveOnGUI()
	{
		GUIDelegate = null;
	}
	
	private void OnGUI()
	{
		if(GUIDelegate != null)
			GUIDelegate();
	}

	private void OnGUILoop()
	{
		string eventName = string.Empty;
		
		// GUI.depth orders this group against other OnGUI scripts; GUIController gives its
		// backdrop 1000.
		GUI.depth = guiDepth;
		GUI.color = guiColor;
		
		foreach(IGUIElement guiElement in guiElements)
		{
			
			if(guiElement is GUIButton)
			{
				if(guiElement.enabled)
				{		
					if(guiElement.texture != null && guiElement.rect.useRelativePositions == false && ((GUIButton)guiElement).type == GUIElementType.TEXTURE)
					{
						// Texture buttons scale the texture by size/1000, so with the default size
						// 400 a 256 by 128 texture becomes 102.4 by 51.2 pixels.
						if(GUI.Button(GUIGroup.AlignedRect((new Rect(guiElement.rect.x, guiElement.rect.y, (guiElement.texture.width * guiElement.rect.size) / 1000, (guiElement.texture.height * guiElement.rect.size) / 1000)), guiElement.alignment), guiElement.texture, buttonsStyle))
						{
							// A click is forwarded only when a handler exists and the controller
							// is IDLE, so presses during a fade that has a callback are dropped.
							if(PressedButton != null && GUIController.instance.state == ControllerState.IDLE)
							{
								PressedButton(guiElement.name);
							}
						}
					}
					
					if(guiElement.text != string.Empty && guiElement.rect.useRelativePositions == false && ((GUIButton)guiElement).type == GUIElementType.TEXT)
					{
						// Text buttons are sized as size/10, as text labels are, so the default of
						// 400 gives a 40 px square.
						if(GUI.Button(GUIGroup.AlignedRect((new Rect(guiElement.rect.x, guiElement.rect.y, guiElement.rect.size / 10, guiElement.rect.size / 10)), guiElement.alignment), guiElement.text, buttonsStyle))
						{
							if(PressedButton != null && GUIController.instance.state == ControllerState.IDLE)
							{
								PressedButton(guiElement.name);
							}
						}
					}
					
					if(guiElement.texture != null && guiElement.rect.useRelativePositions == true && ((GUIButton)guiElement).type == GUIElementType.TEXTURE)
					{
						// Relative positions are screen fractions: relativeX 0.5 on an 800 px wide
						// screen puts the left edge at 400. The width and height still come from
						// size, not from the screen.
						if(GUI.Button(GUIGroup.AlignedRect((new Rect(guiElement.rect.relativeX * Screen.width, guiElement.rect.relativeY * Screen.height, (guiElement.texture.width * guiElement.rect.size) / 1000, (guiElement.texture.height * guiElement.rect.size) / 1000)), guiElement.alignment), guiElement.texture, buttonsStyle))
						{
							if(PressedButton != null && GUIController.instance.state == ControllerState.IDLE)
							{
								PressedButton(guiElement.name);
							}
						}
					}
					
					if(guiElement.text != string.Empty && guiElement.rect.useRelativePositions == true && ((GUIButton)guiElement).type == GUIElementType.TEXT)
					{
						if(GUI.Button(GUIGroup.AlignedRect((new Rect(guiElement.rect.relativeX * Screen.width, guiElement.rect.relativeY * Screen.height, guiElement.rect.size / 10, guiElement.rect.size / 10)), guiElement.alignment), guiElement.text, buttonsStyle))
						{
							if(PressedButton != null && GUIController.instance.state == ControllerState.IDLE)
							{
								PressedButton(guiElement.name);
							}
						}
					}
				}
			}
			
			if(guiElement is GUILabel)
			{
				// DistinctFrameCount is only called for enabled elements. Its first call in a
				// frame returns true, so the first enabled label, custom label or texture is
				// skipped in that OnGUI pass and drawn in later passes of the same frame.
				if(guiElement.enabled && !DistinctFrameCount())
				{
                        if(((GUILabel)guiElement).type == GUIElementType.TEXTURE)
					    {
						    if(guiElement.texture != null && guiElement.rect.useRelativePositions == false)
						    {
							    // Uses the label's own labelStyle only when useLabelStyle is set,
							    // otherwise the group's buttonsStyle.
							    GUI.Label(GUIGroup.AlignedRect((new Rect(guiElement.rect.x, guiElement.rect.y, (guiElement.texture.width * guiElement.rect.size) / 1000, (guiElement.texture.height * guiElement.rect.size) / 1000)), guiElement.alignment), guiElement.texture, ((GUILabel)guiElement).useLabelStyle ? ((GUILabel)guiElement).labelStyle : buttonsStyle);
						    }
						    
						    if(guiElement.texture != null && guiElement.rect.useRelativePositions == true)
						    {
							    GUI.Label(GUIGroup.AlignedRect((new Rect(guiElement.rect.relativeX * Screen.width, guiElement.rect.relativeY * Screen.height, (guiElement.texture.width * guiElement.rect.size) / 1000, (guiElement.texture.height * guiElement.rect.size) / 1000)), guiElement.alignment), guiElement.texture, ((GUILabel)guiElement).useLabelStyle ? ((GUILabel)guiElement).labelStyle : buttonsStyle);
						    }
					    }
                        
					    if(((GUILabel)guiElement).type == GUIElementType.TEXT)
					    {
						    // Text labels, unlike text buttons, also skip a null text.
						    if(guiElement.text != string.Empty && guiElement.text != null)
						    {
							    if(guiElement.rect.useRelativePositions == false)
							    {
								    GUI.Label(GUIGroup.AlignedRect((new Rect(guiElement.rect.x, guiElement.rect.y, guiElement.rect.size / 10, guiElement.rect.size / 10)), guiElement.alignment), guiElement.text, ((GUILabel)guiElement).useLabelStyle ? ((GUILabel)guiElement).labelStyle : buttonsStyle);
							    }
						    }
						    
						    if(guiElement.text != string.Empty && guiElement.text != null)
						    {
							    if(guiElement.rect.useRelativePositions == true)
							    {
								    GUI.Label(GUIGroup.AlignedRect((new Rect(guiElement.rect.relativeX * Screen.width, guiElement.rect.relativeY * Screen.height, guiElement.rect.size / 10, guiElement.rect.size / 10)), guiElement.alignment), guiElement.text, ((GUILabel)guiElement).useLabelStyle ? ((GUILabel)guiElement).labelStyle : buttonsStyle);
							    }
						    }
					    }
				}
			}
			
			if(guiElement is GUILabelCustom)
			{
				if(guiElement.enabled && !DistinctFrameCount())
				{
					if(((GUILabelCustom)guiElement).type == GUIElementType.TEXTURE)
					{
						// Custom labels take their rect verbatim from rectCustom, with no
						// alignment, no screen fraction, and no check for a missing texture or
						// empty text.
						GUI.Label((new Rect(guiElement.rectCustom.x, guiElement.rectCustom.y, guiElement.rectCustom.width, guiElement.rectCustom.height)), guiElement.texture, buttonsStyle);
					}
					
					if(((GUILabelCustom)guiElement).type == GUIElementType.TEXT)
					{
						GUI.Label((new Rect(guiElement.rectCustom.x, guiElement.rectCustom.y, guiElement.rectCustom.width, guiElement.rectCustom.height)), guiElement.text, buttonsStyle);
					}
				}
			}
			
			if(guiElement is GUITextureSimple)
			{
				if(guiElement.enabled && !DistinctFrameCount())
				{
					if(guiElement.texture != null && guiElement.rect.useRelativePositions == false)
					{
						// Textures are drawn in a size/10 square whatever their pixel size (40 by
						// 40 for size 400); scaleMode decides how the image fits inside.
						GUI.DrawTexture(GUIGroup.AlignedRect((new Rect(guiElement.rect.x, guiElement.rect.y, guiElement.rect.size / 10, guiElement.rect.size / 10)), guiElement.alignment), guiElement.texture, ((GUITextureSimple)guiElement).scaleMode, ((GUITextureSimple)guiElement).alphaBlend, ((GUITextureSimple)guiElement).imageAspect);
					}
					
					if(guiElement.texture != null && guiElement.rect.useRelativePositions == true)
					{
						GUI.DrawTexture(GUIGroup.AlignedRect((new Rect(guiElement.rect.relativeX * Screen.width, guiElement.rect.relativeY * Screen.height, guiElement.rect.size / 10, guiElement.rect.size / 10)), guiElement.alignment), guiElement.texture, ((GUITextureSimple)guiElement).scaleMode, ((GUITextureSimple)guiElement).alphaBlend, ((GUITextureSimple)guiElement).imageAspect);
					}
				}
				
			}

		}
		
	}
	
	/// <summary>
	/// Returns true only on the first call in each frame and false for every later call in that
	/// frame, sharing lastFrameCount across all element kinds.
	/// </summary>
	private bool DistinctFrameCount()
	{
		if(Time.frameCount != lastFrameCount)
		{
			lastFrameCount = Time.frameCount;
			return true;
		}
		
		return false;
	}
	
	void Update()
	{


	}
}
