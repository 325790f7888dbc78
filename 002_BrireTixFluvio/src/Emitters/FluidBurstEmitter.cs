/*
 * Emits particles at random points in a sphere around a local offset from the object, optionally
 * flattened onto a plane, and pushes each one outward from that center.
 */
using System;
using BrireTix.FluvioInternal;
using UnityEngine;

namespace BrireTix.Fluvio.Emitters
{
	[FluvioDocumentationName("BrireTix.Fluvio.Emitters.FluidBurstEmitter")]
	[AddComponentMenu("Fluvio/Emitters/Burst Emitter")]
	public sealed class FluidBurstEmitter : FluidEmitter
	{
		#region Serialized
		
		[SerializeField]
		private Vector3 m_Position = Vector3.zero;
		
		[SerializeField]
		private float m_Radius = 1f;
		
		[SerializeField]
		private FluidAxes m_EmitterAxes = FluidAxes.XYZ;
		#endregion
		
		#region Private Variables
		
		/// <summary>
		/// Offset of the last emitted particle from the center, shared by ChangeEmitPosition and
		/// ChangeEmitForce.
		/// </summary>
		private Vector3 m_RandomVector;
		#endregion
		
		#region Emitter Events
		
		protected override Vector3 ChangeEmitPosition()
		{
			// Get random position in sphere
			m_RandomVector = UnityEngine.Random.insideUnitSphere * radius;
			
			// Constrain random position to emitter axes
			if (emitterAxes == FluidAxes.XY)
				m_RandomVector.z = 0f;
			else if (emitterAxes == FluidAxes.XZ)
				m_RandomVector.y = 0f;
			else if (emitterAxes == FluidAxes.YZ)
				m_RandomVector.x = 0f;

            // The offset is added in world space, so the object's rotation and scale don't change
            // the sphere's shape or size.
            return worldPosition + m_RandomVector;
		}
		
		protected override Vector3 ChangeEmitForce()
		{
			// Reuses the offset stored by ChangeEmitPosition, so the force points away from the
			// center and grows with distance: an offset of length 0.5 with forceMultiplier 2 gives
			// a push of length 1.
			return m_RandomVector * forceMultiplier;
		}
		
		protected override Vector3 GetEmissionCenter()
		{
			return worldPosition;
		}
		#endregion
		
		#region Properties
		
		public Vector3 position
		{
			get { return m_Position; }
			set { m_Position = value; }
		}
		
		public Vector3 worldPosition
		{
			get { return cachedTransform.TransformPoint(m_Position); }
			set { m_Position = cachedTransform.InverseTransformPoint(value); }
		}
		
		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}
		
		public FluidAxes emitterAxes
		{
			get { return m_EmitterAxes; }
			set { m_EmitterAxes = value; }
		}
		#endregion
	}
}
