/*
 * Loops a clip forever: every cyclesPerFrame-th Play call shows the current frame and advances,
 * wrapping to 0 after the last. Play never sets hasEnded, so the entry stays at the head of its
 * owner's list until the owner's Play or Stop clears it.
 */
using UnityEngine;

public struct XMLAnimationRegular : IXMLAnimation {
	private bool _isPlaying;
	private bool _hasEnded;
	private int _cyclesPerFrame;
	private int _currentFrame;
	private int uvLength;
	private int cycleCount;
	private XMLAnimationClip animation;
	private Vector2[] _originalMeshUVs;
	private Mesh mesh;
	
	public XMLAnimationRegular(XMLAnimationClip animation, Mesh mesh, Vector2[] arg_originalMeshUVs, int arg_cyclesPerFrame){
		_isPlaying = true;
		_hasEnded = false;
		_cyclesPerFrame = arg_cyclesPerFrame;
		
		_currentFrame = cycleCount = 0;
		
		_originalMeshUVs = arg_originalMeshUVs;
		uvLength = mesh.uv.Length;
		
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
		
		cycleCount ++;
		// Example: 3 frames, cyclesPerFrame 2. Calls 2, 4 and 6 show frames 0, 1 and 2, and call 8
		// shows 0 again. A value of 0 throws DivideByZeroException.
		if(cycleCount % _cyclesPerFrame == 0){
			UpdateUVs();
			
			if(_currentFrame == animation.frameCount - 1){
				_currentFrame = 0;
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
		
		// Each frame change allocates a fresh array, and the original UVs are never modified, so
		// frames do not compound.
		Vector2[] newUVs = new Vector2[_originalMeshUVs.Length];
		for(int i=0; i<uvLength; i++){
			newUVs[i] = new Vector2(_originalMeshUVs[i].x * -1 * width / resolution + (x + width)/resolution,
									_originalMeshUVs[i].y * -1 * height / resolution + (-1 * y / resolution));
		}
		
		mesh.uv = newUVs;
	}
	
	public void Stop() {
		_isPlaying = false;
	}
	
	public void Destroy() {
		mesh = null;
	}
}
