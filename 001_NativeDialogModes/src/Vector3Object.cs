using System;
using System.Linq;
using UnityEngine;

/**
 * @class Vector3Object
 * @brief Alternate version of Unity's Vector3 class that inherits from Object
 */ 
public class Vector3Object {
	public float x;
	public float y;
	public float z;
	public Vector3Object() { x = 0; y = 0; z = 0;}
	public Vector3Object( float x, float y, float z ){
		this.x = x;
		this.y = y;
		this.z = z;
	}
	/// <summary>
	/// Reads the fields directly, so a null argument throws NullReferenceException.
	/// </summary>
	public static Vector3 ToVector3( Vector3Object vector ){
		return new Vector3( vector.x, vector.y, vector.z );
	}
	/// <summary>
	/// Conversion from Vector3 is implicit. The reverse needs ToVector3.
	/// </summary>
	public static implicit operator Vector3Object( Vector3 vector ){
		return new Vector3Object( vector.x, vector.y, vector.z );
	}	
}
