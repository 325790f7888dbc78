/*
 * Reads one AnimationClip node into a struct. resolution, width and height are single floats
 * shared by all frames, and each Frame's x and y become an XMLSprite through the constructor that
 * touches no mesh. Copies of the struct share one frames array, so editing an element through any
 * copy shows in all.
 */
using UnityEngine;

public struct XMLAnimationClip : IXMLAnimationClip {
	private XMLSprite[] _frames;
	private float _resolution;
	private float _width;
	private float _height;
	private int _frameCount;
	
	public XMLAnimationClip(XMLNode animationClipNode){
		XMLNodeList resolution = animationClipNode.GetNodeList("resolution");
		_resolution = float.Parse(((XMLNode)resolution[0]).GetValue("_text"));

		XMLNodeList frames = animationClipNode.GetNodeList("Frames>0>Frame");
		// _frameCount is fixed here; assigning a new array to frames later does not update it.
		_frameCount = frames.Count;
		_frames = new XMLSprite[_frameCount];
		
		for(int i=0; i < _frameCount; i++){
			XMLNodeList xNode = ((XMLNode)frames[i]).GetNodeList("x");
			float x = float.Parse(((XMLNode)xNode[0]).GetValue("_text"));
			
			XMLNodeList yNode = ((XMLNode)frames[i]).GetNodeList("y");
			float y = float.Parse(((XMLNode)yNode[0]).GetValue("_text"));
			
			_frames[i] = new XMLSprite(x,y);
		}
		
		XMLNodeList width = animationClipNode.GetNodeList("width");
		_width = float.Parse(((XMLNode)width[0]).GetValue("_text"));
		
		XMLNodeList height = animationClipNode.GetNodeList("height");
		_height = float.Parse(((XMLNode)height[0]).GetValue("_text"));
	}
	
	public float resolution {
		get{ return _resolution; }
		set{ _resolution = value; }
	}
	
	public XMLSprite[] frames {
		get{ return _frames; }
		set{ _frames = value; }
	}
	
	public float width {
		get{ return _width; }
		set{ _width = value; }
	}
	
	public float height {
		get{ return _height; }
		set{ _height = value; }
	}
	
	public int frameCount {
		get{ return _frameCount; }
	}
}
