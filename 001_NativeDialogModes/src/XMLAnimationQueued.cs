/*
 * Plays a clip once. Every cyclesPerFrame-th call shows the next frame, and on the tick after the
 * last frame it clears isPlaying and sets hasEnded so the owner removes it and starts the next
 * queued entry.
 */
using UnityEngine;

public struct XMLAnimationQueued : IXMLAnimation {
	private bool _isPlaying;
	private bool _hasEnded;
	private int _cyclesPerFrame;
	private int _currentFrame;
	private int cycleCount;
	private int uvLength;
	private XMLAnimationClip animation;	
	private Vector2[] _originalMeshUVs;	
	private Vector2[] temp_uvs;
	private Mesh mesh;

	public XMLAnimationQueued(XMLAnimationClip animation, Mesh mesh, Vector2[] arg_originalMeshUVs, int arg_cyclesPerFrame){
		_isPlaying = true;
		_hasEnded = false;
		_cyclesPerFrame = arg_cyclesPerFrame;

		_currentFrame = cycleCount = 0;
		
		_originalMeshUVs = arg_originalMeshUVs;
		uvLength = mesh.uv.Length;
		// One buffer is allocated here and refilled on every frame change, instead of allocating a
		// new array each time.
		temp_uvs = new Vector2[_originalMeshUVs.Length];
		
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
		if(cycleCount % _cyclesPerFrame == 0){
			// Example: 2 frames, cyclesPerFrame 10. Calls 10 and 20 show frames 0 and 1, and call
			// 30 finds 2 + 1 > 2 and ends the animation.
			if(_currentFrame + 1 <= animation.frameCount){
				UpdateUVs();
				_currentFrame ++;
			}else{
				_isPlaying = false;
				_hasEnded = true;
			}
		}
	}
	
	private void UpdateUVs(){
		float width = animation.width;
		float height = animation.height;
		float resolution = animation.resolution;
		
		float x = animation.frames[currentFrame].x;
		float y = animation.frames[currentFrame].y;
		
		// Writes uvLength entries into a buffer sized from the original UVs, so those must hold at
		// least as many entries as the mesh had.
		for(int i=0; i<uvLength; i++){
			temp_uvs[i] = new Vector2(_originalMeshUVs[i].x * -1 * width / resolution + (x + width)/resolution,
									  _originalMeshUVs[i].y * -1 * height / resolution + (-1 * y / resolution));
		}
		
		mesh.uv = temp_uvs;
	}

	public void Stop() {
		_isPlaying = false;
	}
	
	public void Destroy() {
		mesh = null;
	}
}
