using UnityEngine;

// Button container
[System.Serializable]
public class GUIButton : IGUIElement {
	
	//Defines the element type
	[SerializeField]GUIElementType _type;
	/// <summary>
	/// Serialized through the private field so the value is kept by Unity.
	/// </summary>
	public GUIElementType type{
		get{ return _type;}
		set{_type = value;}
	}
	
	//Defines the element alignment
	[SerializeField]GUIElementAlignment _alignment;
	public GUIElementAlignment alignment{
		get{ return _alignment;}
		set{_alignment = value;}
	}
	
	// Allows to get control over the content of the element:
	//if _type = live the button will use a gui style we have
	// previosly defined with a custom name, so the user
	// can get control over it and call it whenever he wants.
	[SerializeField]string _name;
	/// <summary>
	/// When the type is live this name selects a custom GUI style defined elsewhere.
	/// </summary>
	public string name{
		get{ return _name;}
		set{_name = value;}
	}
	
	// Allows to define render order
	[SerializeField]int _depth;
	/// <summary>
	/// Render order for this element.
	/// </summary>
	public int depth{
		get{ return _depth;}
		set{_depth = value;}
	}
	
	// Defines the area on screen that the button will ocupy and where to draw it
	Rect _rectCustom = new Rect(0,0,100,100);
	public Rect rectCustom{
		get{ return _rectCustom;}
		set{_rectCustom = value;}
	}
	
	// Defines how you want to draw a element using a simplified coordinate system
	[SerializeField]SimplifiedRect _rect = new SimplifiedRect();
	/// <summary>
	/// Simplified layout form, serialized and initialized so it is never null.
	/// </summary>
	public SimplifiedRect rect{
		get{ return _rect;}
		set{_rect = value;}
	}
	
	// Stores the texture to display
	[SerializeField]Texture _texture;
	public Texture texture{
		get{return _texture;}
		set{_texture = value;}
	}
	
	// Defines button's active state
	[SerializeField]bool _enabled = true;
	public bool enabled{
		get{ return _enabled;}
		set{_enabled = value;}
	}
	
	// Stores the string that the custom GUIStyle will take
	[SerializeField]string _text = "default button";
	public string text{
		get{ return _text;}
		set{_text = value;}
	}
}
