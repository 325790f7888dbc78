using UnityEngine;

namespace BrireTix.Fluvio.Plugins
{
	/// <summary>
	/// Base class of plugins that hear about the fluid's particles hitting solid colliders. The
	/// collision's relativeVelocity is the particle's velocity in units per second.
	/// </summary>
	public abstract class FluidCollisionPlugin : FluidPlugin
	{
		/// <summary>
		/// A particle touched the collider.
		/// </summary>
		protected abstract void OnFluidCollisionEnter(Collision collision);

		/// <summary>
		/// A particle that touched the collider in the last frame touches it again.
		/// </summary>
		protected abstract void OnFluidCollisionStay(Collision collision);

		/// <summary>
		/// A particle stopped touching the collider, or was despawned while touching it.
		/// </summary>
		protected abstract void OnFluidCollisionExit(Collision collision);

		internal void CollisionEnter(Collision collision) { OnFluidCollisionEnter(collision); }

		internal void CollisionStay(Collision collision) { OnFluidCollisionStay(collision); }

		internal void CollisionExit(Collision collision) { OnFluidCollisionExit(collision); }
	}
}
