/*
 * Serializable data for a plain image that GUIGroup draws with GUI.DrawTexture, passing scaleMode,
 * alphaBlend and imageAspect straight through.
 */
using UnityEngine;

[System.Serializable]
public class GUITextureSimple : IGUIElement
{
	[SerializeField]
	private GUIElementAlignment _alignment;
	[SerializeField]
	private string _name;
	[SerializeField]
	private int _depth;
	[SerializeField]
	private ScaleMode _scaleMode;
	[SerializeField]
	private Texture _texture;
	/// <summary>
	/// Only x, y, the relative fields and size matter here, since the drawn square's side is
	/// size/10 pixels regardless of the texture's dimensions.
	/// </summary>
	[SerializeField]
	private SimplifiedRect _rect = new SimplifiedRect();
	/// <summary>
	/// Neither this nor _text is serialized, and drawing ignores both for this element type.
	/// </summary>
	private Rect _rectCustom = new Rect(0, 0, 100f, 100f);
	[SerializeField]
	private bool _alphaBlend = true;
	/// <summary>
	/// Passed as DrawTexture's imageAspect; the default of 1 treats the image as square when
	/// scaleMode fits it.
	/// </summary>
	[SerializeField]
	private float _imageAspect = 1f;
	/// <summary>
	/// Only enabled textures are drawn; GUIController switches backgrounds by toggling entries 0
	/// and 1 of its group.
	/// </summary>
	[SerializeField]
	private bool _enabled = true;
	
	private string _text = "default button";
	
    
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
	
	public ScaleMode scaleMode
	{
		get
		{
			return _scaleMode;
		}
		
		set
		{
			_scaleMode = value;
		}
	}
	
	public bool alphaBlend
	{
		get
		{
			return _alphaBlend;
		}
		
		set
		{
			_alphaBlend = value;
		}
	}
	
	public float imageAspect
	{
		get
		{
			return _imageAspect;
		}
		
		set
		{
			_imageAspect = value;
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
