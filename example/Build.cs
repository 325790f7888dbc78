using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Shared helpers for the scene builders: objects, quads, texts, placeholders and serialized values.
/// Other areas add their helpers at the end, marked with their area.
/// </summary>
public static class Build {
	/// <summary>An empty object at a world position, under parent when given (turned as the parent), on a layer.</summary>
	public static GameObject Obj(string name, Vector3 position, Transform parent = null, int layer = 0) {
		GameObject go = new GameObject(name);
		go.layer = layer;
		if (parent != null) {
			go.transform.parent = parent;
			go.transform.localRotation = Quaternion.identity;
		}
		go.transform.position = position;
		return go;
	}

	/// <summary>A width x height quad facing -z, centred on its pivot, UVs 0..1.</summary>
	public static Mesh QuadMesh(float width, float height) {
		Mesh m = new Mesh();
		float w = width / 2, h = height / 2;
		m.vertices = new Vector3[] { new Vector3(-w, -h, 0), new Vector3(w, -h, 0), new Vector3(-w, h, 0), new Vector3(w, h, 0) };
		m.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		m.triangles = new int[] { 0, 2, 1, 2, 3, 1 };
		m.RecalculateBounds();
		return m;
	}

	/// <summary>A visible quad (MeshFilter, MeshRenderer with its own material and a placeholder texture) with a MeshCollider when collider is true.</summary>
	public static GameObject Quad(string name, Vector3 position, float width, float height, Transform parent = null, int layer = 0, bool collider = true) {
		GameObject go = Obj(name, position, parent, layer);
		Mesh mesh = QuadMesh(width, height);
		go.AddComponent<MeshFilter>().mesh = mesh;
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = new Material(Shader.Find("Diffuse"));
		r.sharedMaterial.SetTexture("_MainTex", Texture(name));
		if (collider) go.AddComponent<MeshCollider>().sharedMesh = mesh;
		return go;
	}

	/// <summary>A TextMesh showing text.</summary>
	public static TextMesh Text(string name, string text, Vector3 position, Transform parent = null, int layer = 0) {
		TextMesh t = Obj(name, position, parent, layer).AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>A placeholder sound: a name, no content.</summary>
	public static AudioClip Clip(string name) {
		return new AudioClip(name);
	}

	/// <summary>A placeholder texture: a name, no content.</summary>
	public static Texture Texture(string name) {
		return new Texture(name);
	}

	/// <summary>A TextAsset read from data/&lt;file&gt; beside the program.</summary>
	public static TextAsset TextAsset(string file) {
		string path = Path.Combine(AppContext.BaseDirectory, "data", file);
		return new TextAsset(Path.GetFileNameWithoutExtension(file), File.ReadAllText(path));
	}

	/// <summary>Sets a field by name, whatever its access, as a scene stores a serialized value.</summary>
	public static void Set(object target, string field, object value) {
		for (Type t = target.GetType(); t != null; t = t.BaseType) {
			FieldInfo f = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}

	/// <summary>A camera (orthographic when size > 0, else perspective) that sees the layers of cullingMask.</summary>
	public static Camera Camera(string name, Vector3 position, float size, int cullingMask, string tag = "Untagged") {
		GameObject go = Obj(name, position);
		go.tag = tag;
		Camera c = go.AddComponent<Camera>();
		c.orthographic = size > 0;
		if (size > 0) c.orthographicSize = size;
		c.cullingMask = cullingMask;
		return c;
	}

	// library examples

	/// <summary>A closed cube of edge size, centred on its pivot, faces outward.</summary>
	public static Mesh CubeMesh(float size) {
		Mesh m = new Mesh();
		float s = size / 2;
		Vector3[] v = new Vector3[8];
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) != 0 ? s : -s, (i & 2) != 0 ? s : -s, (i & 4) != 0 ? s : -s);
		m.vertices = v;
		m.triangles = new int[] { 0, 2, 1, 2, 3, 1, 4, 5, 6, 6, 5, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7 };
		return m;
	}
}
