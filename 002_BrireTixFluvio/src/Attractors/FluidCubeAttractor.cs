/*
 * Fills the attractor's point table with target points inside a box of size dimensions centred on
 * the local origin. Points either follow a regular grid walked by a cursor kept between calls, or
 * are placed at random, and a wire box of that size is drawn when the object is selected. Changing
 * dimensions, uniform or spacing rebuilds the table.
 */
using UnityEngine;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Attractors
{
	[FluvioDocumentationName("BrireTix.Fluvio.Attractors.FluidCubeAttractor")]
	[AddComponentMenu("Fluvio/Attractors/Cube Attractor")]
	public sealed class FluidCubeAttractor : FluidAttractor
	{
		public Vector3 dimensions 
		{
			get { return m_Dimensions; }
			set
			{
				// Each setter rebuilds the table only when the value really changes, so assigning
				// the same value again does no work.
				if (m_Dimensions != value)
				{
					m_Dimensions = value;
					ResetPointTable();
				}
			}
		}


		public bool uniform 
		{
			get { return m_Uniform; }
			set
			{
				if (m_Uniform != value)
				{
					m_Uniform = value;
					ResetPointTable();
				}
			}
		}


		public float spacing {
			get { return m_Spacing; }
			set
			{
				if (m_Spacing != value)
				{
					m_Spacing = value;
					ResetPointTable();
				}
			}
		}


		[SerializeField] private Vector3 m_Dimensions = Vector3.one;
		[SerializeField] private bool m_Uniform = false;
		[SerializeField] private float m_Spacing = 0.1f;
		/// <summary>
		/// Cursor of the uniform walk in normalized units from -0.5 to 0.5. It is not reset at the
		/// start of ResetPointTable, so each rebuild continues from where the last one stopped.
		/// </summary>
		private float m_X = -0.5f;
		private float m_Y = -0.5f;
		private float m_Z = -0.5f;
		
		
		/// <summary>
		/// Runs the base reset first, then writes one point into each of the first maxParticles
		/// entries of _pointTable.
		/// </summary>
		public override void ResetPointTable()
		{
			base.ResetPointTable();
						
			for (var i = 0; i < maxParticles; i++)
			{
				if (m_Uniform)
				{
					// Steps are in normalized units. For example, spacing 0.1 with dimension 2
					// gives a step of 0.05. A flat x has one column, so y steps every point.
					if (m_Dimensions.x != 0)
						m_X += spacing / m_Dimensions.x;
					else
						m_X = 0.5f;
					// The cursor advances x first, then y when x reaches 0.5, then z when y does,
					// and restarts at the corner when z does too.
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
					
					// A coordinate left at -0.5 is moved one step in, so no grid point lies on the
					// lower face.
					if (m_X == -0.5f && m_Dimensions.x != 0) m_X += m_Spacing / m_Dimensions.x;
					if (m_Y == -0.5f && m_Dimensions.y != 0) m_Y += m_Spacing/ m_Dimensions.y;
					if (m_Z == -0.5f && m_Dimensions.z != 0) m_Z += m_Spacing/ m_Dimensions.z;

					// Scales the cursor back to local units: cursor -0.4 with dimension 2 gives
					// -0.8.
					var point = new Vector3(m_Dimensions.x * m_X, m_Dimensions.y * m_Y, m_Dimensions.z * m_Z);
					_pointTable[i] = point;
				}
				else
				{
					// Each axis is drawn uniformly between minus and plus half its dimension.
					_pointTable[i] = new Vector3(
						Random.Range(m_Dimensions.x * -0.5f, m_Dimensions.x * 0.5f),
						Random.Range(m_Dimensions.y * -0.5f, m_Dimensions.y * 0.5f),
						Random.Range(m_Dimensions.z * -0.5f, m_Dimensions.z * 0.5f)
					);
				}
			}
		}


		private void OnDrawGizmosSelected() {
			Gizmos.color = Color.cyan;
			// Scales a unit cube by lossyScale times dimensions, so the wire box spans the point
			// region at the object's position and rotation.
			Gizmos.matrix = Matrix4x4.TRS(cachedTransform.position, cachedTransform.rotation, Vector3.Scale(cachedTransform.lossyScale, dimensions));
			Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
		}
	}
}
