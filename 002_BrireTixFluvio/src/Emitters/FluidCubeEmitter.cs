/*
 * Emits particles inside a box of the given dimensions centred on the object, either at random
 * points or, in uniform mode, on a grid walked one point per call. The grid cursor is kept as
 * fractions of the box from -0.5 to 0.5 on each axis, so it persists between calls and scales with
 * the dimensions. The force is a fixed local direction turned into world space.
 */
using System;
using BrireTix.FluvioInternal;
using UnityEngine;

namespace BrireTix.Fluvio.Emitters
{
	[AddComponentMenu("Fluvio/Emitters/Cube Emitter")]
	[FluvioDocumentationName("BrireTix.Fluvio.Emitters.FluidCubeEmitter")]
	public sealed class FluidCubeEmitter : FluidEmitter
	{
		#region Serialized
		
		[SerializeField]
		private Vector3 m_Dimensions = Vector3.one;
		
		[SerializeField]
		private Vector3 m_Force = Vector3.zero;
		
		[SerializeField]
		private bool m_Uniform = false;
		
		[SerializeField]
		private float m_Spacing = 0.1f;
		#endregion
		
		#region Private Variables
		
        /// <summary>
        /// Grid cursor in box fractions; -0.5 is one face of the box and 0.5 the opposite face.
        /// </summary>
        private float m_X = -0.5f;
        private float m_Y = -0.5f;
        private float m_Z = -0.5f;
		#endregion
		
		#region Emitter Events
		
		protected override Vector3 ChangeEmitPosition()
		{
			if (m_Uniform)
			{
				// A flat x has one column, so y steps every particle.
				if (m_Dimensions.x != 0f)
				    m_X += spacing / m_Dimensions.x;
				else
				    m_X = 0.5f;

				// x wraps first, then y, then z, like an odometer; when z passes the far face, all
				// three restart.
				if (m_X >= 0.5f)
				{
					m_X = -0.5f;
					
					m_Y += m_Spacing / m_Dimensions.y;

					if (m_Y >= 0.5f)
					{
						m_Y = -0.5f;
						
						m_Z += m_Spacing / m_Dimensions.z;
						
						if (m_Z >= 0.5f)
						{
							m_X = -0.5f;
							m_Y = -0.5f;
							m_Z = -0.5f;
						}
					}
				}
				
				// A cursor left on -0.5 after a wrap is pushed in by one step, so no particle
				// lands on the near face: with an x dimension of 1 and spacing 0.1, the first
				// point is at x = -0.4.
				if (m_X == -0.5f && m_Dimensions.x != 0f)
				    m_X += m_Spacing / m_Dimensions.x;

				if (m_Y == -0.5f && m_Dimensions.y != 0f)
				   	m_Y += m_Spacing / m_Dimensions.y;
				
				if (m_Z == -0.5f && m_Dimensions.z != 0f)
				    m_Z += m_Spacing / m_Dimensions.z;

				Vector3 uniformPosition = new Vector3(m_Dimensions.x * m_X, m_Dimensions.y * m_Y, m_Dimensions.z * m_Z);
				
				return cachedTransform.TransformPoint(uniformPosition);
			}
			
			// Random mode picks each axis uniformly across the whole box.
			return cachedTransform.TransformPoint(new Vector3(UnityEngine.Random.Range(m_Dimensions.x * -0.5f, m_Dimensions.x * 0.5f), UnityEngine.Random.Range(m_Dimensions.y * -0.5f, m_Dimensions.y * 0.5f), UnityEngine.Random.Range(m_Dimensions.z * -0.5f, m_Dimensions.z * 0.5f)));
		}
		
		protected override Vector3 ChangeEmitForce()
		{
			return worldForce * forceMultiplier;
		}
		#endregion
		
		#region Unity Events
		
		private void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.yellow;
			// The unit cube is drawn through a matrix that carries the object's position and
			// rotation, and its scale multiplied by the dimensions.
			Gizmos.matrix = Matrix4x4.TRS(cachedTransform.position, cachedTransform.rotation, Vector3.Scale(cachedTransform.lossyScale, dimensions));
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
		}
		#endregion
		
		#region Properties
		
		public Vector3 dimensions
		{
			get { return m_Dimensions; }
			set { m_Dimensions = value; }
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
		
		public bool uniform
		{
			get { return m_Uniform; }
			set { m_Uniform = value; }
		}
		
		public float spacing
		{
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}
		#endregion
	}
}
