// Stands in for the engine's cameras (orthographic and perspective views, screen/viewport/world conversions) and frustum tests.
using System.Reflection;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

	public enum DepthTextureMode { None = 0, Depth = 1 }

	// Looks along its transform's forward (+z); screen origin bottom-left, in pixels of Screen times rect.
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		public int cullingMask = -1;
		public DepthTextureMode depthTextureMode;
		public RenderTexture targetTexture;
		Matrix4x4? m_Projection; // set through projectionMatrix; until then it is built from the settings

		// The first enabled camera on an active object tagged "MainCamera" (FindObjectsOfType gives active objects only).
		public static Camera main
		{
			get
			{
				foreach (Camera c in (Camera[])FindObjectsOfType(typeof(Camera)))
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public int pixelWidth { get { return (int)(rect.width * Screen.width); } }

		public int pixelHeight { get { return (int)(rect.height * Screen.height); } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_Projection.HasValue) return m_Projection.Value;
				float aspect = (float)pixelWidth / pixelHeight, h = orthographicSize;
				return orthographic ? Matrix4x4.Ortho(-h * aspect, h * aspect, -h, h, nearClipPlane, farClipPlane)
					: Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set { m_Projection = value; }
		}

		// Camera space looks down -z, as the projection matrices expect.
		Matrix4x4 CameraToWorld()
		{
			return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one) * Matrix4x4.Scale(new Vector3(1, 1, -1));
		}

		internal Matrix4x4 WorldToClip() { return projectionMatrix * CameraToWorld().inverse; }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = CameraToWorld().inverse.MultiplyPoint3x4(position), n = projectionMatrix.MultiplyPoint(c);
			return new Vector3(rect.x * Screen.width + (n.x + 1) / 2 * pixelWidth, rect.y * Screen.height + (n.y + 1) / 2 * pixelHeight, -c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewport(position)); }

		// z is the distance in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 a, b;
			ViewportLine(position, out a, out b);
			return CameraToWorld().MultiplyPoint3x4(a + (b - a) * ((-position.z - a.z) / (b.z - a.z)));
		}

		// From the near plane, through the point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 a, b;
			ViewportLine(ScreenToViewport(position), out a, out b);
			Matrix4x4 m = CameraToWorld();
			Vector3 origin = m.MultiplyPoint3x4(a);
			return new Ray(origin, m.MultiplyPoint3x4(b) - origin);
		}

		Vector3 ScreenToViewport(Vector3 p)
		{
			return new Vector3((p.x - rect.x * Screen.width) / pixelWidth, (p.y - rect.y * Screen.height) / pixelHeight, p.z);
		}

		// The camera-space points on the near and far planes under a viewport point.
		void ViewportLine(Vector3 v, out Vector3 near, out Vector3 far)
		{
			Matrix4x4 inv = projectionMatrix.inverse;
			near = inv.MultiplyPoint(new Vector3(v.x * 2 - 1, v.y * 2 - 1, -1));
			far = inv.MultiplyPoint(new Vector3(v.x * 2 - 1, v.y * 2 - 1, 1));
		}

		// Every camera setting, then the other camera's position, rotation and layer.
		public void CopyFrom(Camera other)
		{
			foreach (FieldInfo f in typeof(Camera).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(this, f.GetValue(other));
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
			gameObject.layer = other.gameObject.layer;
		}

		// Nothing is drawn.
		public void RenderWithShader(Shader shader, string replacementTag) { }
	}

	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; normals point inside.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Matrix4x4 m = camera.WorldToClip();
			var planes = new Plane[6];
			for (int i = 0; i < 6; i++)
			{
				int row = i / 2;
				float s = i % 2 == 0 ? 1 : -1;
				var n = new Vector3(m[3, 0] + s * m[row, 0], m[3, 1] + s * m[row, 1], m[3, 2] + s * m[row, 2]);
				planes[i] = new Plane(n, (m[3, 3] + s * m[row, 3]) / n.magnitude);
			}
			return planes;
		}

		// False when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 min = bounds.min, max = bounds.max;
			foreach (Plane p in planes)
			{
				var corner = new Vector3(p.normal.x >= 0 ? max.x : min.x, p.normal.y >= 0 ? max.y : min.y, p.normal.z >= 0 ? max.z : min.z);
				if (p.GetDistanceToPoint(corner) < 0) return false;
			}
			return true;
		}
	}
}
