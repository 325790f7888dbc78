/*
 * Internal contract for a sprite with a settable x and y.
 */
using UnityEngine;

internal interface IXMLSprite
{
	float x{
		get; set;
	}
	
	float y{
		get; set;
	}
}
