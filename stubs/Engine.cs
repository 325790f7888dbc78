// Stands in for the Unity player: the host API (scenes, frames, pointer, prefabs, prefs file), the frame loop with
// its messages and coroutines, and Time, Application, PlayerPrefs, Debug, Screen and SystemInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int deferring;
		internal static string pendingLevel;
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static GameObject hovered, pressed;

		public static string prefsFile;

		public static List<string> GuiCalls { get { return GUI.calls; } }

		public static IEnumerable<KeyValuePair<string, object>> Prefs { get { return PlayerPrefs.values; } }

		public static void RegisterScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static void LoadLevel(string name)
		{
			int index = scenes.FindIndex(s => s.Key == name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.prefab && !go.keep) DestroyNow(go);
			// The player's first scene gets no OnLevelWasLoaded.
			bool later = Application.loadedLevelName != "";
			Application.loadedLevelName = name;
			Console.WriteLine("level: " + name);
			deferring++;
			try { scenes[index].Value(); }
			finally { deferring--; }
			foreach (MonoBehaviour m in Behaviours()) Activate(m);
			if (later) foreach (MonoBehaviour m in Behaviours()) Call(m, "OnLevelWasLoaded", index);
		}

		public static void Frame()
		{
			Time.frameCount++;
			// The frame length is fixed at one sixtieth of a second times timeScale in this stub,
			// unlike Unity, where deltaTime follows the real time the last frame took; at
			// timeScale 0.5 every frame advances Time.time by about 0.0083 seconds.
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			foreach (MonoBehaviour m in Behaviours())
				if (m.enabled && m.awoken && !m.started && !m.destroyed && m.gameObject.activeInHierarchy)
				{
					m.started = true;
					Call(m, "Start");
				}
			MouseMessages();
			Phase("Update");
			RunCoroutines(false);
			Phase("LateUpdate");
			foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
				if (cam.enabled) Render(cam);
			// OnGUI runs for a layout event, then for the event that draws and takes the input.
			for (GUI.layout = true; ; GUI.layout = false)
			{
				GUI.calls.Clear();
				Phase("OnGUI");
				if (!GUI.layout) break;
			}
			RunCoroutines(true);
			for (int i = 0; i < pendingDestroy.Count; i++)
				if (pendingDestroy[i].Value <= Time.time)
				{
					Object o = pendingDestroy[i].Key;
					pendingDestroy.RemoveAt(i--);
					DestroyNow(o);
				}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds * 60f - 0.001f); n > 0; n--) Frame();
		}

		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			pendingDestroy.Clear();
			coroutines.Clear();
			scenes.Clear();
			pendingLevel = null;
			deferring = 0;
			hovered = pressed = null;
			prefsFile = null;
			PlayerPrefs.values.Clear();
			Time.time = 0f;
			Time.frameCount = 0;
			Time.deltaTime = 1f / 60f;
			Time.timeScale = 1f;
			Input.Reset();
			Screen.SetResolution(1024, 768, false);
			Application.loadedLevelName = "";
			Application.platform = RuntimePlatform.LinuxPlayer;
			LayerMask.layerNames = LayerMask.DefaultLayerNames();
			GUI.calls.Clear();
		}

		public static void Quit()
		{
			foreach (MonoBehaviour m in Behaviours()) Call(m, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void UsePrefsFile(string path)
		{
			prefsFile = path;
			PlayerPrefs.Load(path);
		}

		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		public static void DefineLayer(int layer, string name) { LayerMask.layerNames[layer] = name; }

		public static void PointerDown(float x, float y) { Input.Pointer(x, y, 1); }
		public static void PointerMove(float x, float y) { Input.Pointer(x, y, 0); }
		public static void PointerUp(float x, float y) { Input.Pointer(x, y, -1); }

		// Behaviours of active scene objects, in creation order.
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (go.inScene && go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
			return list;
		}

		static void Phase(string message)
		{
			foreach (MonoBehaviour m in Behaviours())
				if (m.started && m.enabled && !m.destroyed && m.gameObject.activeInHierarchy) Call(m, message);
		}

		// OnMouse* messages to the object under the mouse, found by a ray through the main camera.
		static void MouseMessages()
		{
			Camera cam = Camera.main;
			GameObject hit = null;
			RaycastHit info;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out info, Mathf.Infinity, cam.cullingMask & ~4))
				hit = info.collider.gameObject;
			if (hovered != hit)
			{
				if (hovered) Send(hovered, "OnMouseExit", null, false);
				if (hit) Send(hit, "OnMouseEnter", null, false);
				hovered = hit;
			}
			if (hit) Send(hit, "OnMouseOver", null, false);
			if (Input.GetMouseButtonDown(0))
			{
				pressed = hit;
				if (hit) Send(hit, "OnMouseDown", null, false);
			}
			if (Input.GetMouseButtonUp(0))
			{
				if (pressed && pressed == hit) Send(hit, "OnMouseUpAsButton", null, false);
				pressed = null;
			}
		}

		static void Render(Camera cam)
		{
			Component[] parts = cam.gameObject.components.ToArray();
			foreach (Component c in parts)
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled) Call((MonoBehaviour)c, "OnPreRender");
			foreach (Component c in parts)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || !m.enabled || Method(m.GetType(), "OnRenderImage", 2) == null) continue;
				// The source and destination textures are fresh temporaries in this stub and no
				// camera image is put into them, unlike Unity, which hands OnRenderImage the
				// camera's rendered picture.
				RenderTexture src = RenderTexture.GetTemporary(Screen.width, Screen.height);
				RenderTexture dst = RenderTexture.GetTemporary(Screen.width, Screen.height);
				Call(m, "OnRenderImage", src, dst);
				RenderTexture.ReleaseTemporary(src);
				RenderTexture.ReleaseTemporary(dst);
			}
		}

		// Awake (once) and OnEnable, for a component on an active scene object.
		internal static void Activate(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null || m.destroyed || !m.gameObject.inScene || !m.gameObject.activeInHierarchy) return;
			if (!m.awoken)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			if (m.enabled && !m.onEnabled && !m.destroyed && m.gameObject.activeInHierarchy)
			{
				m.onEnabled = true;
				Call(m, "OnEnable");
			}
		}

		internal static void Deactivate(MonoBehaviour m)
		{
			if (!m.onEnabled) return;
			m.onEnabled = false;
			Call(m, "OnDisable");
		}

		internal static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Activate(c);
			foreach (Transform child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
		}

		// OnDisable through the hierarchy; the coroutines of its behaviours stop.
		internal static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour)
				{
					Deactivate((MonoBehaviour)c);
					StopCoroutines((MonoBehaviour)c);
				}
			foreach (Transform child in go.transform.children.ToArray()) DeactivateTree(child.gameObject);
		}

		static void StopCoroutines(MonoBehaviour m)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == m) c.done = true;
		}

		internal static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			Component component = o as Component;
			if (go != null)
			{
				DeactivateTree(go);
				foreach (Component c in go.components.ToArray())
					if (!(c is Transform)) DestroyNow(c);
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				go.transform.SetParent(null);
				go.transform.destroyed = true;
				objects.Remove(go);
			}
			else if (component != null)
			{
				MonoBehaviour m = o as MonoBehaviour;
				if (m != null)
				{
					Deactivate(m);
					StopCoroutines(m);
					if (m.awoken) Call(m, "OnDestroy");
				}
				component.gameObject.components.Remove(component);
			}
			o.destroyed = true;
		}

		// The method a message names: any access, the most derived declaration, with that many parameters.
		internal static MethodInfo Method(Type type, string name, int parameters)
		{
			(Type, string, int) key = (type, name, parameters);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == parameters)
					{
						found = mi;
						break;
					}
			methods[key] = found;
			return found;
		}

		// Exceptions thrown by a script are logged and the frame goes on, as in Unity.
		internal static object Invoke(MonoBehaviour target, MethodInfo method, object[] args)
		{
			try { return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		// Calls a message if the behaviour has it; one that returns IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour m, string message, params object[] args)
		{
			MethodInfo method = Method(m.GetType(), message, args.Length);
			if (method == null) return false;
			IEnumerator routine = Invoke(m, method, args) as IEnumerator;
			if (routine != null) StartCoroutine(m, routine);
			return true;
		}

		// SendMessage/BroadcastMessage: every behaviour of the (active) object, enabled or not.
		internal static bool Send(GameObject go, string message, object value, bool children)
		{
			if (!go.activeInHierarchy) return false;
			// A message that no behaviour takes only makes this return false in this stub, unlike
			// Unity's SendMessage with its default RequireReceiver option, which logs an error.
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null) continue;
				if (Method(m.GetType(), message, 1) != null) found |= Call(m, message, value);
				else found |= Call(m, message);
			}
			if (children)
				foreach (Transform child in go.transform.children.ToArray()) found |= Send(child.gameObject, message, value, true);
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		// Runs a coroutine to its next yield and notes what it waits for; when it ends, those waiting on it go on.
		static void Step(Coroutine c)
		{
			c.waitFor = null;
			c.endOfFrame = false;
			c.resumeAt = 0f;
			c.frame = Time.frameCount;
			bool more = false;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); }
			if (!more)
			{
				c.done = true;
				foreach (Coroutine waiting in coroutines.ToArray())
					if (waiting.waitFor == c && !waiting.done) Step(waiting);
				return;
			}
			object y = c.routine.Current;
			if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) c.endOfFrame = true;
			else if (y is Coroutine) c.waitFor = (Coroutine)y;
			else if (y is IEnumerator) c.waitFor = StartCoroutine(c.owner, (IEnumerator)y);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.endOfFrame != endOfFrame) continue;
				if (endOfFrame || (c.waitFor != null ? c.waitFor.done : c.frame < Time.frameCount && Time.time >= c.resumeAt))
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done, endOfFrame;
		internal float resumeAt;
		internal int frame;
		internal Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 60f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		/// <summary>
		/// Always true in this stub, unlike Unity, where it is false while the editor is not in
		/// play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get; internal set; } = "";

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	/// <summary>Kept in memory; written to Engine.prefsFile on each Set, one "int|string key value" line a key, escaped.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static string GetString(string key)
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static void SetInt(string key, int value)
		{
			// Every Set writes the whole file in this stub, unlike Unity, which keeps changes in
			// memory until PlayerPrefs.Save or the application quits.
			values[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
			Save();
		}

		internal static void Save()
		{
			if (Engine.prefsFile == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> p in values)
				lines.Add((p.Value is int ? "int " : "string ") + Uri.EscapeDataString(p.Key) + " " + Uri.EscapeDataString(p.Value.ToString()));
			File.WriteAllLines(Engine.prefsFile, lines);
		}

		internal static void Load(string path)
		{
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split(' ');
				if (parts.Length != 3) continue;
				string value = Uri.UnescapeDataString(parts[2]);
				values[Uri.UnescapeDataString(parts[1])] = parts[0] == "int" ? (object)int.Parse(value) : value;
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }

		// Lines for the editor's scene view: nothing shows them.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		/// <summary>
		/// A fixed 96 in this stub, unlike Unity, which reports the device's own density, or 0 when
		/// it cannot tell.
		/// </summary>
		public static float dpi { get { return 96f; } }

		/// <summary>
		/// The fullscreen argument is ignored in this stub, unlike Unity, which switches the
		/// player's fullscreen mode as asked.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	/// <summary>A machine without a graphics device: image effects and render texture formats are taken as supported.</summary>
	public static class SystemInfo
	{
		public static readonly string graphicsDeviceVersion = "Null Device";
		public static readonly bool supportsImageEffects = true;
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}
}
