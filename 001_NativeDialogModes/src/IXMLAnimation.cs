/*
 * Internal contract for a frame animation with play state, frame index and mesh UVs.
 */
using UnityEngine;

internal interface IXMLAnimation
{
	bool isPlaying{
		get; set;
	}
	
	bool hasEnded{
		get; set;
	}
	
	int cyclesPerFrame{
		set;
	}
	
	int currentFrame{
		get;
	}
	
	Vector2[] originalMeshUVs{
		set;
	}
	
	void Play();
	void Stop();
	void Destroy();
}
