/*
 * Emits particles at random points in a sphere around an end point and pushes them all along the
 * direction from a start point to that end point. Both points are stored in local space. The start
 * point only sets the force, and the emission center is the end point.
 */
using System;
using BrireTix.FluvioInternal;
using UnityEngine;

namespace BrireTix.Fluvio.Emitters
{
	[FluvioDocumentationName("BrireTix.Fluvio.Emitters.FluidStreamEmitter")]
	[AddComponentMenu("Fluvio/Emitters/Stream Emitter")]
	public sealed class FluidStreamEmitter : FluidEmitter
	{
		#region Serialized
		
		[SerializeField]
		private Vector3 m_Position = Vector3.down;
		
		[SerializeField]
		private Vector3 m_EndPosition = Vector3.zero;
		
		[SerializeField]
		private float m_Radius = 1f;
		
		[SerializeField]
		private FluidAxes m_EmitterAxes = FluidAxes.XYZ;
		#endregion
		
		#region Private Variables
		
		/// <summary>
		/// Only read within ChangeEmitPosition; the force here does not use it.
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
			
			// The sphere offset is in world space and is not rotated or scaled by the object.
			return worldEndPosition + m_RandomVector;
		}
		
		protected override Vector3 ChangeEmitForce()
		{
			// TransformDirection rotates without scaling, so the push keeps the length of the
			// local gap: start (0,-1,0) and end (0,0,0) give a force of length 1 along local up,
			// times forceMultiplier.
			return worldForce * forceMultiplier;
		}
		
		protected override Vector3 GetEmissionCenter()
		{
			return worldEndPosition;
		}
		#endregion
		
		#region Properties
		
		public Vector3 position
		{
			get { return m_Position; }
			set { m_Position = value; }
		}
		
		public Vector3 endPosition 
		{ 
			get { return m_EndPosition; }
			set { m_EndPosition = value; }
		}
		
		private Vector3 force
		{
			get { return m_EndPosition - m_Position; }
		}
		
		public Vector3 worldPosition
		{
			get { return cachedTransform.TransformPoint(m_Position); }
			set { m_Position = cachedTransform.InverseTransformPoint(value); }
		}
		
		public Vector3 worldEndPosition
		{
			get { return cachedTransform.TransformPoint(m_EndPosition); }
			set { m_EndPosition = cachedTransform.InverseTransformPoint(value); }
		}
		
		public Vector3 worldForce
		{
			get { return cachedTransform.TransformDirection(force); }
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
