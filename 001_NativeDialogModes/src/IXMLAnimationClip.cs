/*
 * Internal contract for a clip's frame sprites, dimensions, resolution and frame count.
 */
using UnityEngine;

internal interface IXMLAnimationClip
{
	float resolution{
		get; set;
	}
	
	XMLSprite[] frames{
		get; set;
	}
	
	float width{
		get; set;
	}
	
	float height{
		get; set;
	}
	
	int frameCount{
		get;
	}
}
