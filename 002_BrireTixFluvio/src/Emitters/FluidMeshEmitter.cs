/*
 * Emits particles from the vertices of the mesh on the attached MeshFilter, taking them in order
 * and wrapping back to the first one. Each particle is pushed by a fixed local force scaled by
 * forceMultiplier. The mesh accessors find or add the MeshFilter on demand through Reset. When
 * selected, the object draws the edges of every triangle in world space.
 */
using System.Collections.Generic;
using UnityEngine;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Emitters
{
	[FluvioDocumentationName("BrireTix.Fluvio.Emitters.FluidMeshEmitter")]
	[RequireComponent(typeof(MeshFilter))]
	[AddComponentMenu("Fluvio/Emitters/Mesh Emitter")]
	public sealed class FluidMeshEmitter : FluidEmitter
	{

		[SerializeField, HideInInspector] private MeshFilter m_MeshFilter = null;
		[SerializeField] private Vector3 m_Force = Vector3.zero;

		/// <summary>
		/// Index of the next vertex to emit from; it persists between calls.
		/// </summary>
		private int m_Ptr = 0;

		private List<Vector3> m_LinePoints = new List<Vector3>();

		public Mesh mesh
		{
			get
			{
				// Reset looks the filter up, or adds one, so the accessors work before the
				// serialized reference is set.
				if (!m_MeshFilter) Reset();
				return m_MeshFilter.mesh;
			}
			set
			{
				if (!m_MeshFilter) Reset();
				m_MeshFilter.mesh = value;
			}
		}


		public Mesh sharedMesh
		{
			get
			{
				if (!m_MeshFilter) Reset();
				return m_MeshFilter.sharedMesh;
			}
			set
			{
				if (!m_MeshFilter) Reset();
				m_MeshFilter.sharedMesh = value;
			}
		}

		
		public Vector3 force
		{
			get { return m_Force; }
			set { m_Force = value; }
		}


		public Vector3 worldForce
		{
			get { return cachedTransform.TransformDirection(m_Force); }
			set { m_Force = cachedTransform.InverseTransformDirection(value); }
		}


		protected override void Initialize()
		{
			// Only logs the problem; emission then falls back to the transform's position.
			if (!sharedMesh)
			{
				Debug.LogError("FluidMeshEmitter : No mesh specified");
			}
		}


		public int GetVertexCount()
		{
			if (!sharedMesh) return 0;
			return sharedMesh.vertexCount;
		}


		protected override Vector3 ChangeEmitPosition()
		{
			if (!sharedMesh)
			{
				return cachedTransform.position;
			}

			// Wraps to the first vertex after the last, or when the mesh has shrunk: with 3
			// vertices the order is 0, 1, 2, 0, 1 and so on.
			if (m_Ptr >= sharedMesh.vertexCount)
			{
				m_Ptr = 0;
			}

			// Reads the vertex and then advances the pointer, and TransformPoint turns the local
			// vertex into a world position.
			return cachedTransform.TransformPoint(sharedMesh.vertices[m_Ptr++]);
		}


		protected override Vector3 ChangeEmitForce()
		{
			return worldForce * forceMultiplier;
		}


		private void Reset ()
		{
			m_MeshFilter = GetComponent<MeshFilter>();
			// Adds a MeshFilter when none exists, so m_MeshFilter is set afterwards.
			if (!m_MeshFilter) m_MeshFilter = gameObject.AddComponent<MeshFilter>();
		}


		private void OnDrawGizmosSelected() {
			Gizmos.color = Color.yellow;
			// The list is rebuilt from the mesh on every draw.
			m_LinePoints = new List<Vector3>();

			var mesh = sharedMesh;
			if (!mesh) return;

					/* Slow code */
					for (var i = 0; i < mesh.triangles.Length / 3; i++)
					{
						m_LinePoints.Add(mesh.vertices[mesh.triangles[i * 3]]);
						m_LinePoints.Add(mesh.vertices[mesh.triangles[i * 3 + 1]]);
						m_LinePoints.Add(mesh.vertices[mesh.triangles[i * 3 + 2]]);
					}

					// Every three collected points form one triangle, whose three edges are drawn
					// after being transformed to world space.
					for (var i = 0; i < m_LinePoints.Count / 3; i++)
					{
						Gizmos.DrawLine(cachedTransform.TransformPoint(m_LinePoints[i * 3]), cachedTransform.TransformPoint(m_LinePoints[i * 3 + 1]));
						Gizmos.DrawLine(cachedTransform.TransformPoint(m_LinePoints[i * 3 + 1]), cachedTransform.TransformPoint(m_LinePoints[i * 3 + 2]));
						Gizmos.DrawLine(cachedTransform.TransformPoint(m_LinePoints[i * 3 + 2]), cachedTransform.TransformPoint(m_LinePoints[i * 3]));
					}
		}


	}
}
