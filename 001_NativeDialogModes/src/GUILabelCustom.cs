/*
 * Serializable data for a label that GUIGroup places by an explicit pixel Rect rather than a
 * SimplifiedRect, drawn as either texture or text.
 */
using UnityEngine;

[System.Serializable]
public class GUILabelCustom : IGUIElement
{
	[SerializeField]
	private GUIElementType _type;
	[SerializeField]
	private GUIElementAlignment _alignment;
	[SerializeField]
	private string _name;
	[SerializeField]
	private int _depth;
	/// <summary>
	/// Has no initializer and is not serialized, so it stays null unless assigned; GUIGroup reads
	/// only rectCustom for this type.
	/// </summary>
	private SimplifiedRect _rect;
	[SerializeField]
	private Texture _texture;
	/// <summary>
	/// Used as given for x, y, width and height; neither alignment nor screen-relative positioning
	/// is applied.
	/// </summary>
	[SerializeField]
	private Rect _rectCustom = new Rect(0, 0, 100f, 100f);
	[SerializeField]
	private bool _enabled = true;
	[SerializeField]
	private string _text = "custom label";
	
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
