// Stands in for the engine's immediate-mode GUI and text elements: nothing is drawn, each GUI call is listed.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public enum ScaleMode { }

	public sealed class GUIStyle { }

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		public string text;
	}

	public sealed class TextMesh : Component
	{
		public string text;
	}

	// Rects are in GUI space: pixels, y down from the top of the screen.
	public class GUI
	{
		internal static List<string> calls = new List<string>(); // this frame's calls; the engine clears it before OnGUI
		internal static bool layout; // the layout pass: no button is pressed in it
		public static Color color = Color.white;
		public static int depth;

		public static bool Button(Rect position, string text, GUIStyle style = null) { return Pressed("Button \"" + text + "\"", position); }

		public static bool Button(Rect position, Texture image, GUIStyle style = null) { return Pressed("Button " + Name(image), position); }

		public static void Label(Rect position, string text, GUIStyle style = null) { calls.Add("Label \"" + text + "\""); }

		public static void Label(Rect position, Texture image, GUIStyle style = null) { calls.Add("Label " + Name(image)); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			calls.Add("DrawTexture " + Name(image));
		}

		static string Name(Texture t) { return t != null ? t.name : "(none)"; }

		// True in the frame the pointer is released inside the rect.
		static bool Pressed(string call, Rect r)
		{
			calls.Add(string.Format(CultureInfo.InvariantCulture, "{0} ({1}, {2}, {3}, {4})", call, r.x, r.y, r.width, r.height));
			Vector3 m = Input.mousePosition;
			return !layout && Input.GetMouseButtonUp(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
		}
	}
}
