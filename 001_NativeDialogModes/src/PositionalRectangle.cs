/*
 * Builds an OnGUI rectangle of a given size at a named screen position; CENTER is the only
 * position.
 */
using UnityEngine;

public enum OnGUIPosition
{
	CENTER
}

public class PositionalRectangle
{
	public static Rect OnGUIRectangle(Vector2 size, OnGUIPosition position)
	{
		Rect r = new Rect();
		switch(position)
		{
		case OnGUIPosition.CENTER :
			// On a 1920 by 1080 screen, a 400 by 200 size gives a rect at 760, 440.
			r = new Rect(Screen.width / 2f - size.x / 2f, Screen.height / 2f - size.y / 2f, size.x, size.y);
			break;
		}
		
		return r;
	}
}
