using UnityEngine;
using BrireTix.Fluvio.Emitters;

namespace BrireTix.Fluvio
{
	/// <summary>
	/// One slot of a fluid's particle pool. It is a struct: a changed copy must be stored back
	/// into the fluid's _particles. _proxyID is the slot's index in that list.
	/// </summary>
	public struct FluidParticle
	{
		internal bool _enabled;
		internal Vector3 _position;
		/// <summary>
		/// Displacement per solver iteration.
		/// </summary>
		internal Vector3 _velocity;
		internal Vector3 _force;
		internal float _density;
		internal float _pressure;
		internal float _mass;
		internal float _invMass;
		/// <summary>
		/// Indices of the neighbouring particles; -1 marks an empty slot.
		/// </summary>
		internal int[] _neighbors;
		internal int _proxyID;
		internal long _lastQuery;
		internal bool _firstFrame;
		internal bool _timed;
		internal float _particleLife;
		internal FluidEmitter _emitter;

		public bool enabled { get { return _enabled; } }

		public Vector3 position { get { return _position; } }

		public FluidEmitter emitter { get { return _emitter; } }

		/// <summary>
		/// Adds to the force of this copy; store the copy back for the solver to use it.
		/// </summary>
		public void AddForce(Vector3 force)
		{
			_force += force;
		}

		/// <summary>
		/// Moves this particle's proxy in its fluid's broad phase to the particle's position.
		/// Free slots keep their proxy where DespawnParticle parked it.
		/// </summary>
		internal void SynchronizeProxy()
		{
			if (!_enabled) return;
			var broadPhase = _emitter.fluid._broadPhase;
			if (broadPhase != null) broadPhase.MoveProxy(_proxyID, ref _position);
		}
	}
}
