// Stands in for the engine's colliders and ray queries: spheres and one-sided triangle meshes, layer masks, nearest hit first.
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// The nearest hit on this collider of a ray with a unit direction, within maxDistance.
		internal abstract bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit);
	}

	// center and radius in local space; the radius scales with lossyScale's largest axis.
	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		Vector3 worldCenter { get { return transform.TransformPoint(center); } }

		float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		// A ray starting inside the sphere does not hit it.
		internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = worldCenter, oc = origin - c;
			float r = worldRadius, b = Vector3.Dot(oc, direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			if (q < 0 || disc < 0) return false;
			float t = -b - Mathf.Sqrt(disc);
			if (t < 0 || t > maxDistance) return false;
			hit.point = origin + direction * t;
			hit.normal = (hit.point - c) / r;
			hit.distance = t;
			hit.collider = this;
			return true;
		}
	}

	// sharedMesh's triangles through localToWorldMatrix; only front faces (clockwise seen from the ray) are hit.
	public sealed class MeshCollider : Collider
	{
		Mesh m_SharedMesh;

		// Until set, the mesh of the object's MeshFilter.
		public Mesh sharedMesh
		{
			get
			{
				if (m_SharedMesh == null)
				{
					MeshFilter filter = GetComponent<MeshFilter>();
					if (filter != null) m_SharedMesh = filter.sharedMesh;
				}
				return m_SharedMesh;
			}
			set { m_SharedMesh = value; }
		}

		internal override bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Mesh mesh = sharedMesh;
			if (mesh == null) return false;
			Matrix4x4 m = transform.localToWorldMatrix;
			// A mirroring transform turns the winding round.
			float side = Vector3.Dot(Vector3.Cross(m.MultiplyVector(Vector3.right), m.MultiplyVector(Vector3.up)), m.MultiplyVector(Vector3.forward)) < 0 ? -1 : 1;
			Vector3[] v = mesh.m_Vertices;
			int[] tri = mesh.m_Triangles;
			bool found = false;
			for (int i = 0; i + 2 < tri.Length; i += 3)
			{
				// Moller-Trumbore; det > 0 is a front face.
				Vector3 a = m.MultiplyPoint3x4(v[tri[i]]), e1 = m.MultiplyPoint3x4(v[tri[i + 1]]) - a, e2 = m.MultiplyPoint3x4(v[tri[i + 2]]) - a;
				Vector3 p = Vector3.Cross(direction, e2);
				float det = Vector3.Dot(e1, p) * side;
				if (det <= 0) continue;
				Vector3 s = (origin - a) * side, q = Vector3.Cross(s, e1);
				float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(direction, q) / det, t = Vector3.Dot(e2, q) / det;
				if (u < 0 || w < 0 || u + w > 1 || t < 0 || t > maxDistance || (found && t >= hit.distance)) continue;
				found = true;
				hit.point = origin + direction * t;
				hit.normal = (Vector3.Cross(e1, e2) * side).normalized;
				hit.distance = t;
				hit.collider = this;
			}
			return found;
		}
	}

	public class Collision
	{
		public Collision(Vector3 relativeVelocity) { this.relativeVelocity = relativeVelocity; }

		public Vector3 relativeVelocity { get; private set; }
	}

	// Queries hit enabled colliders of active objects, triggers included, on the layers of the mask.
	public static class Physics
	{
		// Every layer but 2, "Ignore Raycast".
		internal const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Hits(ray.origin, ray.direction, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Hits(origin, direction, distance, layerMask).Count > 0;
		}

		// One hit per collider, nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Hits(origin, direction, distance, layerMask).ToArray();
		}

		static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			direction = direction.normalized;
			if (direction == Vector3.zero) return hits;
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider))) // active objects only
			{
				RaycastHit hit;
				if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Cast(origin, direction, distance, out hit))
					hits.Add(hit);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
	}
}
