/*
 * Loops a clip forward then backward without ending, because Play never sets hasEnded. Every
 * cyclesPerFrame-th call shows the current frame, then steps in the current direction.
 */
using UnityEngine;
public struct XMLAnimationPingPong : IXMLAnimation {
	private bool _isPlaying;
	private bool _hasEnded;
	private int _cyclesPerFrame;
	private int _currentFrame;
	private bool rewind;
	private int cycleCount;
	private XMLAnimationClip animation;
	private Vector2[] _originalMeshUVs;
	private Mesh mesh;
	private int uvLength;
	
	public XMLAnimationPingPong(XMLAnimationClip animation, Mesh mesh, Vector2[] arg_originalMeshUVs, int arg_cyclesPerFrame){
		_isPlaying = true;
		_hasEnded = false;
		_cyclesPerFrame = arg_cyclesPerFrame;
		
		_currentFrame = cycleCount = 0;
		
		_originalMeshUVs = arg_originalMeshUVs;
		uvLength = mesh.uv.Length;
		
		rewind = false;
		
		this.animation = animation;
		this.mesh = mesh;
	}
	
	public bool isPlaying{
		get{ return _isPlaying; }
		set{ _isPlaying = value; }
	}
	
	public bool hasEnded{
		get{ return _hasEnded; }
		set{ _hasEnded = value; }
	}
	
	public int cyclesPerFrame{
		set{ _cyclesPerFrame = value; }
	}

	public int currentFrame{
		get{ return _currentFrame; }
	}

	public Vector2[] originalMeshUVs{
		set{ _originalMeshUVs = value; }
	}
	
	public void Play() {
		if(_hasEnded){
			return;
		}
		
		// cyclesPerFrame must be positive; 0 makes the modulo throw DivideByZeroException.
		cycleCount ++;
		
		if(_currentFrame - 1 < 0){
			rewind = false;
		}
		
		// With 3 frames and cyclesPerFrame 1, the frames shown are 0,1,2,1,0,1,… because direction
		// flips on reaching index 2 and back at 0.
		if(_currentFrame == animation.frameCount - 1){
			rewind = true;
		}
		
		if(cycleCount % _cyclesPerFrame == 0){		
			UpdateUVs();
			
			if(rewind){
				// The clamp keeps a one-frame clip on index 0, since both direction checks hold
				// for it.
				_currentFrame = Mathf.Max(_currentFrame - 1, 0);
			}else{
				_currentFrame ++;
			}
		}
	}
	
	private void UpdateUVs(){
		float width = animation.width;
		float height = animation.height;
		float resolution = animation.resolution;
		
		float x = animation.frames[currentFrame].x;
		float y = animation.frames[currentFrame].y;
		
		Vector2[] newUVs = new Vector2[_originalMeshUVs.Length];
		// The loop runs to the mesh's UV count taken at construction, so the original UV array
		// must have at least that many entries.
		for(int i=0; i<uvLength; i++){
			newUVs[i] = new Vector2(_originalMeshUVs[i].x * -1 * width / resolution + (x + width)/resolution,
									_originalMeshUVs[i].y * -1 * height / resolution + (-1 * y / resolution));
		}
		
		mesh.uv = newUVs;
	}

	/// <summary>
	/// Only clears the flag; Play itself ignores it, and the owner's Update is what stops calling
	/// Play.
	/// </summary>
	public void Stop() {
		_isPlaying = false;
	}
	
	public void Destroy() {
		mesh = null;
	}
}
