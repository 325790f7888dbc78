/*
 * Turns the vertices of a mesh into attractor points: each attractor index maps, with wrap-around,
 * to one vertex transformed into world space. The MeshFilter is found or added lazily by Reset
 * whenever a property finds it missing, so the mesh properties and the attractor hooks work before
 * the editor has called Reset. With no mesh, the object's own position is the only point and
 * Initialize logs an error.
 */
using System.Collections.Generic;
using BrireTix.FluvioInternal;
using UnityEngine;

namespace BrireTix.Fluvio.Attractors
{
	[RequireComponent(typeof(MeshFilter))]
	[AddComponentMenu("Fluvio/Attractors/Mesh Attractor")]
	[FluvioDocumentationName("BrireTix.Fluvio.Attractors.FluidMeshAttractor")]
	public sealed class FluidMeshAttractor : FluidAttractor
	{
		#region Serialized
		
		[SerializeField]
		[HideInInspector]
		private MeshFilter m_MeshFilter = null;
		#endregion
		
		#region Private Variables
		
		/// <summary>
		/// Scratch list of triangle corners, rebuilt on each gizmo draw.
		/// </summary>
		private List<Vector3> m_LinePoints = new List<Vector3>();
		#endregion
		
		#region Attractor Events
		
		protected override void Initialize()
		{
			if (!sharedMesh)
			{
				Debug.LogError("FluidMeshAttractor : No mesh specified");
			}
		}
		
		protected override Vector3 GetAttractorPosition(int index)
		{
			if(!sharedMesh){
				return cachedTransform.position;
			}
			// Indices past the vertex count wrap: with 8 vertices, index 10 reads vertex 2.
			return cachedTransform.TransformPoint (sharedMesh.vertices [index % sharedMesh.vertexCount]);
		}
		#endregion
		
		#region Unity Events
		
		private void Reset()
		{
			m_MeshFilter = GetComponent<MeshFilter>();
			
			if (!m_MeshFilter)
				m_MeshFilter = gameObject.AddComponent<MeshFilter>();
		}
		
		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.yellow;
			
			m_LinePoints = new List<Vector3>();
			
			Mesh shrdMesh = sharedMesh;
			
			if (!shrdMesh)
				return;
			
			// Each group of three triangle indices is one face; its corners are copied in order so
			// the next loop can draw that face's three edges in world space.
			for (int index = 0; index < shrdMesh.triangles.Length / 3; index++)
			{
				m_LinePoints.Add(shrdMesh.vertices[shrdMesh.triangles[index * 3]]);
				m_LinePoints.Add(shrdMesh.vertices[shrdMesh.triangles[index * 3 + 1]]);
				m_LinePoints.Add(shrdMesh.vertices[shrdMesh.triangles[index * 3 + 2]]);
			}
			
			for (int index = 0; index < m_LinePoints.Count / 3; index++)
			{
				Gizmos.DrawLine(cachedTransform.TransformPoint(m_LinePoints[index * 3]), cachedTransform.TransformPoint(m_LinePoints[index * 3 + 1]));
				Gizmos.DrawLine(cachedTransform.TransformPoint(m_LinePoints[index * 3 + 1]), cachedTransform.TransformPoint(m_LinePoints[index * 3 + 2]));
				Gizmos.DrawLine(cachedTransform.TransformPoint(m_LinePoints[index * 3 + 2]), cachedTransform.TransformPoint(m_LinePoints[index * 3]));
			}
		}
		#endregion
		
		#region Properties
		
		/// <summary>
		/// Reads and writes MeshFilter.mesh, which in Unity gives this object its own mesh
		/// instance; sharedMesh below works on the mesh asset itself.
		/// </summary>
		public Mesh mesh
		{ 
			get 
			{
				if (!m_MeshFilter)
					Reset();

				return m_MeshFilter.mesh; 
			}
			set 
			{
				if (!m_MeshFilter)
					Reset();
				
				m_MeshFilter.mesh = value; 
			}
		}
		
		public Mesh sharedMesh
		{ 
			get 
			{
				if (!m_MeshFilter)
					Reset();

				return m_MeshFilter.sharedMesh; 
			}
			set 
			{
				if (!m_MeshFilter)
					Reset();

				m_MeshFilter.sharedMesh = value; 
			}
		}
		
		public int GetVertexCount()
		{
			if(!sharedMesh)return 0;
			return sharedMesh.vertexCount;
		}
		#endregion
	}
}
