/*
 * Placement data for GUIGroup elements: pixel x and y, or screen fractions when
 * useRelativePositions is set; size defaults to 400.
 */
using UnityEngine;

[System.Serializable]
public class SimplifiedRect
{
	public float x;
	public float y;
	public bool calculateRelativePos;
	public bool useRelativePositions;
	public float relativeX;
	public float relativeY;
	public float size = 400f;
}
