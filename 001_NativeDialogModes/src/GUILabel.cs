/*
 * Serializable data for one label that GUIGroup draws either as a texture or as text, placed by a
 * SimplifiedRect.
 */
using UnityEngine;

[System.Serializable]
public class GUILabel : IGUIElement
{
	[SerializeField]
	private GUIElementType _type;
	/// <summary>
	/// When true, GUIGroup draws with labelStyle; otherwise it uses the group's buttonsStyle.
	/// </summary>
	[SerializeField]
	private bool _useLabelStyle = false;
	[SerializeField]
	private GUIElementAlignment _alignment;
	[SerializeField]
	private string _name;
	/// <summary>
	/// GUIGroup sorts all its elements by this value in ascending order, so lower values are drawn
	/// first.
	/// </summary>
	[SerializeField]
	private int _depth;
	[SerializeField]
	private Texture _texture;
	[SerializeField]
	private GUIStyle _labelStyle = new GUIStyle();
	[SerializeField]
	private SimplifiedRect _rect = new SimplifiedRect();
	/// <summary>
	/// Private and not marked SerializeField, so it is not saved and stays 0, 0, 100, 100 until set
	/// in code; GUIGroup places labels from _rect instead.
	/// </summary>
	private Rect _rectCustom = new Rect(0, 0, 100f, 100f);
	[SerializeField]
	private bool _enabled = true;
	/// <summary>
	/// A TEXT label whose text is empty or null is not drawn.
	/// </summary>
	[SerializeField]
	private string _text = "default label";
	
	public GUIElementType type
	{
		get
		{
			return _type;
		}
		
		set
		{
			_type = value;
		}
	}
	
	public bool useLabelStyle
	{
		get
		{
			return _useLabelStyle;
		}
		
		set
		{
			_useLabelStyle = value;
		}
	}
	
	public GUIStyle labelStyle
	{
		get
		{
			return _labelStyle;
		}
		
		set
		{
			_labelStyle = value;
		}
	}
	
	public GUIElementAlignment alignment
	{
		get
		{
			return _alignment;
		}
		
		set
		{
			_alignment = value;
		}
	}
	
	public string name
	{
		get
		{
			return _name;
		}
		
		set
		{
			_name = value;
		}
	}
	
	public int depth
	{
		get
		{
			return _depth;
		}
		
		set
		{
			_depth = value;
		}
	}
	
	public SimplifiedRect rect
	{
		get
		{
			return _rect;
		}
		
		set
		{
			_rect = value;
		}
	}
	
	public Rect rectCustom
	{
		get
		{
			return _rectCustom;
		}
		
		set
		{
			_rectCustom = value;
		}
	}
	
	public Texture texture
	{
		get
		{
			return _texture;
		}
		
		set
		{
			_texture = value;
		}
	}
	
	public bool enabled
	{
		get
		{
			return _enabled;
		}
		
		set
		{
			_enabled = value;
		}
	}
	
	public string text
	{
		get
		{
			return _text;
		}
		
		set
		{
			_text = value;
		}
	}
}
