/*
 * Emits particles from random points inside an ellipsoid in the object's local frame, centred at
 * the local offset m_Position with semi-axes equal to dimensions. It supplies FluidEmitter's
 * position, force and centre overrides, and each particle is pushed by a fixed local force scaled
 * by forceMultiplier. Both the ellipsoid and the force follow the object's transform.
 */
using System;
using UnityEngine;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Emitters
{
	[FluvioDocumentationName("BrireTix.Fluvio.Emitters.FluidEllipsoidEmitter")]
	[AddComponentMenu("Fluvio/Emitters/Ellipsoid Emitter")]
	public sealed class FluidEllipsoidEmitter : FluidEmitter
	{	

		public Vector3 position
		{
			get { return m_Position; }
			set { m_Position = value; }
		}


		public Vector3 worldPosition
		{
			get { return cachedTransform.TransformPoint(m_Position); }
			// Only the local offset is stored, so the emitter moves with its transform.
			set { position = cachedTransform.InverseTransformPoint(value); }
		}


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


		[SerializeField] private Vector3 m_Position = Vector3.zero;
		[SerializeField] private Vector3 m_Dimensions = Vector3.one;
		[SerializeField] private Vector3 m_Force = Vector3.zero;
		private Vector3 m_RandomVector = Vector3.zero;


		protected override Vector3 ChangeEmitPosition() {
			m_RandomVector = UnityEngine.Random.insideUnitSphere; 
			// Stretches a unit-ball sample along each axis: (0.5, 0, 0) with dimensions (2, 1, 1)
			// gives (1, 0, 0). Dimensions therefore act as radii, not diameters.
			m_RandomVector = new Vector3(m_RandomVector.x * m_Dimensions.x, m_RandomVector.y * m_Dimensions.y, m_RandomVector.z * m_Dimensions.z);
			// TransformVector applies rotation and scale but not translation; worldPosition
			// supplies the translation.
			return worldPosition + cachedTransform.TransformVector(m_RandomVector);
		}


		protected override Vector3 ChangeEmitForce() {
			return worldForce * forceMultiplier;
		}


		protected override Vector3 GetEmissionCenter()
		{
			return worldPosition;
		}


		private void OnDrawGizmosSelected() {
			Gizmos.color = Color.yellow;
			// A unit-radius sphere scaled by lossyScale times dimensions outlines the same region
			// that emission samples.
			Gizmos.matrix = Matrix4x4.TRS(worldPosition, cachedTransform.rotation, Vector3.Scale(cachedTransform.lossyScale, dimensions));
			Gizmos.DrawWireSphere(Vector3.zero, 1);
		}
	}
}
