using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the host's part: loads a scene and runs the typed commands as frames and pointer input.
/// </summary>
public static class Host {
	static readonly CultureInfo inv = CultureInfo.InvariantCulture;

	/// <summary>Starts afresh: scenes registered, prefs from the file (memory only when null), the scene loaded.</summary>
	public static void Start(string scene, string prefsFile = null) {
		Engine.Reset();
		if (prefsFile != null) Engine.UsePrefsFile(prefsFile);
		Scenes.RegisterAll();
		Engine.LoadLevel(scene);
	}

	/// <summary>Runs one command line; false once the line is `quit`.</summary>
	public static bool Execute(string line) {
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try {
			switch (w[0]) {
				case "wait": Engine.Run(F(w[1])); break;
				case "tap":
					Vector3 p = Point(w);
					Engine.PointerDown(p.x, p.y); Engine.Frame(); Engine.Frame();
					Engine.PointerUp(p.x, p.y); Engine.Frame();
					break;
				case "press": Vector3 q = Point(w); Engine.PointerDown(q.x, q.y); Engine.Frame(); break;
				case "move": Engine.PointerMove(F(w[1]), F(w[2])); Engine.Frame(); break;
				case "release": Engine.PointerUp(F(w[1]), F(w[2])); Engine.Frame(); break;
				case "load": Engine.LoadLevel(w[1]); break;
				case "show": Show(string.Join(" ", w, 1, w.Length - 1)); break;
				case "gui": foreach (string call in Engine.GuiCalls) Console.WriteLine(call); break;
				case "prefs": Prefs(); break;
				case "seed": UnityEngine.Random.seed = int.Parse(w[1], inv); break;
				case "quit": Engine.Quit(); return false;
				default: Console.WriteLine("unknown command: " + line); break;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
		}
		return true;
	}

	static void Prefs() {
		foreach (var e in Engine.Prefs) Console.WriteLine(e.Key + " = " + e.Value);
	}

	static float F(string s) {
		return float.Parse(s, inv);
	}

	/// <summary>The screen point a command names: `X Y`, or an object's name.</summary>
	static Vector3 Point(string[] w) {
		return w.Length == 3 && float.TryParse(w[1], NumberStyles.Float, inv, out float x) && float.TryParse(w[2], NumberStyles.Float, inv, out float y)
			? new Vector3(x, y, 0) : ScreenPoint(string.Join(" ", w, 1, w.Length - 1));
	}

	/// <summary>The screen point of an active object, through the main camera when it sees the object's layer, else through a camera that does.</summary>
	static Vector3 ScreenPoint(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) throw new ArgumentException("no active object " + name);
		Camera seen = null;
		foreach (Camera c in (Camera[])UnityEngine.Object.FindObjectsOfType(typeof(Camera))) {
			if (!c.enabled || (c.cullingMask & (1 << go.layer)) == 0) continue;
			if (seen == null || c == Camera.main) seen = c;
		}
		if (seen == null) throw new ArgumentException("no camera sees " + name);
		return seen.WorldToScreenPoint(go.transform.position);
	}

	/// <summary>Prints the object's transform, active state and each component's fields, one a line.</summary>
	static void Show(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) { Console.WriteLine("no active object " + name); return; }
		Transform t = go.transform;
		Console.WriteLine(name + ": active " + go.activeSelf + ", layer " + go.layer + ", parent " + (t.parent ? t.parent.name : "none"));
		Console.WriteLine("  position " + t.position + ", local rotation " + t.localEulerAngles + ", local scale " + t.localScale);
		foreach (Component c in go.GetComponents(typeof(Component))) {
			if (c is Transform) continue;
			Type type = c.GetType();
			Console.WriteLine("  " + type.Name + (c is Behaviour ? (((Behaviour)c).enabled ? " (enabled)" : " (disabled)") : ""));
			for (Type k = type; k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component); k = k.BaseType) {
				foreach (FieldInfo f in k.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						Console.WriteLine("    " + f.Name + " = " + Value(f.GetValue(c)));
				}
				// Engine parts keep much of their state behind properties; the project's show counts and states in read-only ones.
				foreach (PropertyInfo p in k.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
					if (p.CanRead && (k.Namespace == "UnityEngine" || !p.CanWrite) && p.GetIndexParameters().Length == 0 && Plain(p.PropertyType))
						Console.WriteLine("    " + p.Name + " = " + Value(p.GetValue(c, null)));
				}
			}
		}
	}

	static bool Plain(Type t) {
		return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Color) || t == typeof(Rect);
	}

	static string Value(object v) {
		if (v is UnityEngine.Object) return (UnityEngine.Object)v ? ((UnityEngine.Object)v).name : "null";
		if (v == null) return "null";
		if (v is string) return "\"" + v + "\"";
		if (v is IEnumerable) {
			var parts = new System.Collections.Generic.List<string>();
			foreach (object e in (IEnumerable)v) parts.Add(Value(e));
			return "[" + string.Join(", ", parts) + "]";
		}
		return Convert.ToString(v, inv);
	}
}
