using System.Collections.Generic;
using UnityEngine;
using BrireTix.Fluvio.Attractors;
using BrireTix.Fluvio.BroadPhase;
using BrireTix.Fluvio.Emitters;
using BrireTix.Fluvio.ObjectModel;
using BrireTix.Fluvio.Plugins;
using BrireTix.Fluvio.Solvers;

namespace BrireTix.Fluvio
{
	/// <summary>
	/// A fluid: it owns the pool of particles that its emitters spawn, and every frame runs its
	/// emitters and attractors, the SPH solver, the collisions with the scene's colliders and the
	/// timed despawns, then raises OnPostSolve.
	/// </summary>
	/// <remarks>
	/// The solver and the broad phase are made when the fluid wakes, from the settings it has then.
	/// </remarks>
	public sealed class Fluid : FluvioBase
	{
		#region Serialized
		[SerializeField] private FluidAxes m_Dimensions = FluidAxes.XYZ;
		[SerializeField] private float m_BroadPhaseSize = 25f;
		[SerializeField] private Vector3 m_BroadPhaseOffset = Vector3.zero;
		[SerializeField] private float m_SmoothingDistance = 0.5f;
		[SerializeField] private int m_MaxInteractions = 32;
		[SerializeField] private float m_MinimumDensity = 1f;
		[SerializeField] private float m_InitialDensity = 1f;
		[SerializeField] private float m_GasConstant = 1f;
		[SerializeField] private float m_Viscosity = 0.1f;
		[SerializeField] private float m_Damping = 0f;
		// Per solver iteration, like the particles' velocities.
		[SerializeField] private float m_VelocityLimit = 2f;
		[SerializeField] private float m_VelocityDampen = 1f;
		[SerializeField] private Vector3 m_InteractiveForce = Vector3.zero;
		[SerializeField] private Vector3 m_Gravity = new Vector3(0, -9.81f, 0);
		[SerializeField] private float m_ParticleMass = 1f;
		[SerializeField] private int m_SolverIterations = 1;
		[SerializeField] private Material m_SharedMaterial = null;
		[SerializeField] private int m_Layer = 0;
		#endregion

		#region Internal state
		/// <summary>
		/// The pool. A particle's _proxyID is its index here and the ID of its broad-phase proxy.
		/// </summary>
		internal List<FluidParticle> _particles = new List<FluidParticle>();
		internal IFluidBroadPhase _broadPhase;
		internal bool _editorOptimization = false;
		internal int _editorDownsample = 1;
		internal double _neighborSearchTime;
		internal double _densityAndPressureTime;
		internal double _sphTime;

		/// <summary>
		/// Raised once a frame, after the solve, the collisions and the timed despawns.
		/// </summary>
		public event SolverDelegate OnPostSolve;

		private enum Contact { Enter, Stay, Exit }

		// Particles are placed this far before a solid surface, so that the next step's ray
		// starts outside it.
		private const float k_SurfaceSkin = 0.001f;

		private IFluidSolver m_Solver;
		private readonly List<FluidEmitter> m_Emitters = new List<FluidEmitter>();
		private readonly List<FluidAttractor> m_Attractors = new List<FluidAttractor>();
		private readonly List<FluidPlugin> m_Plugins = new List<FluidPlugin>();
		private bool m_Reallocate;
		private int m_ActiveParticleCount;

		// Per pool slot: the position before the frame's solve, the time left before a pending
		// despawn and the solid collider it touches.
		private Vector3[] m_LastPositions = new Vector3[0];
		private float[] m_DespawnTimes = new float[0];
		private Collider[] m_Contacts = new Collider[0];
		#endregion

		#region Unity Events
		private void Awake()
		{
			CreateSolver();
		}

		/// <summary>
		/// One frame: pending pool sizes, emitters, attractors, the solver's iterations,
		/// collisions, timed despawns, OnPostSolve. Nothing moves while time stands still.
		/// </summary>
		private void Update()
		{
			float dt = Time.deltaTime;
			if (dt <= 0) return;

			bool reallocate = m_Reallocate;
			for (int i = 0; i < m_Emitters.Count; i++)
				if (m_Emitters[i].CheckMaxParticles()) reallocate = true;
			if (reallocate) AllocateParticles();

			var timeStep = new FluvioTimeStep(dt, m_SolverIterations);
			for (int i = 0; i < m_Emitters.Count; i++) m_Emitters[i].UpdateEmitter(ref timeStep);
			for (int i = 0; i < m_Attractors.Count; i++) m_Attractors[i].UpdateAttractor(ref timeStep);

			for (int i = 0; i < _particles.Count; i++) m_LastPositions[i] = _particles[i]._position;

			m_Solver.Synchronize();
			m_Solver.StartSolverFrame(ref timeStep);
			for (int i = 0; i < m_SolverIterations; i++)
			{
				m_Solver.FindNeighbors();
				m_Solver.Solve(ref timeStep);
				m_Solver.IntegrateVelocities(ref timeStep, ref m_Gravity);
				// Cleared after integrating rather than before solving, so that the attractors'
				// forces of this frame are integrated.
				m_Solver.ClearForces();
			}

			Collide(ref timeStep);
			DespawnTimed(dt);
			// The emitters' lists hold copies: bring them up to the pool.
			for (int i = 0; i < m_Emitters.Count; i++)
				for (int j = 0; j < m_Emitters[i]._particles.Count; j++)
					m_Emitters[i]._particles[j] = _particles[m_Emitters[i]._particles[j]._proxyID];

			if (OnPostSolve != null) OnPostSolve(timeStep);
		}
		#endregion

		#region Public API
		/// <summary>
		/// Every enabled fluid.
		/// </summary>
		public static Fluid[] All()
		{
			var all = new List<Fluid>();
			foreach (Fluid fluid in FindObjectsOfType(typeof(Fluid)))
				if (fluid.enabled) all.Add(fluid);
			return all.ToArray();
		}

		/// <summary>
		/// The emitters, in the order they were added.
		/// </summary>
		public FluidEmitter[] emitters
		{
			get { return m_Emitters.ToArray(); }
		}

		public int activeParticleCount
		{
			get { return m_ActiveParticleCount; }
		}

		/// <summary>
		/// Copies the enabled particles into the array, resized to their count.
		/// </summary>
		public void GetParticles(ref FluidParticle[] particles)
		{
			System.Array.Resize(ref particles, m_ActiveParticleCount);
			int n = 0;
			for (int i = 0; i < _particles.Count; i++)
				if (_particles[i]._enabled) particles[n++] = _particles[i];
		}

		/// <summary>
		/// Adds the emitter and sizes the pool for it at once.
		/// </summary>
		public int AddEmitter(FluidEmitter emitter)
		{
			int id = AddEmitter_INTERNAL_CALL(emitter);
			AllocateParticles();
			return id;
		}

		/// <summary>
		/// Adds the emitter; the pool is sized for it before the next step.
		/// </summary>
		public int AddEmitter_INTERNAL_CALL(FluidEmitter emitter)
		{
			m_Reallocate = true;
			return Register(m_Emitters, emitter);
		}

		/// <summary>
		/// Despawns the emitter's particles and removes it.
		/// </summary>
		public void RemoveEmitter(FluidEmitter emitter)
		{
			for (int i = emitter._particles.Count - 1; i >= 0; i--) DespawnParticle(emitter._particles[i]);
			m_Emitters.Remove(emitter);
			m_Reallocate = true;
		}

		public int AddAttractor(FluidAttractor attractor)
		{
			return AddAttractor_INTERNAL_CALL(attractor);
		}

		public int AddAttractor_INTERNAL_CALL(FluidAttractor attractor)
		{
			return Register(m_Attractors, attractor);
		}

		public void RemoveAttractor(FluidAttractor attractor)
		{
			m_Attractors.Remove(attractor);
		}

		public int AddPlugin(FluidPlugin plugin)
		{
			return AddPlugin_INTERNAL_CALL(plugin);
		}

		public int AddPlugin_INTERNAL_CALL(FluidPlugin plugin)
		{
			return Register(m_Plugins, plugin);
		}

		public void RemovePlugin(FluidPlugin plugin)
		{
			m_Plugins.Remove(plugin);
		}

		/// <summary>
		/// Sizes the pool to the sum of the emitters' maxParticles, with the broad phase's proxies.
		/// Slots at the end that are still in use are kept until a later allocation finds them free.
		/// </summary>
		public void AllocateParticles()
		{
			CreateSolver();
			m_Reallocate = false;

			int count = 0;
			for (int i = 0; i < m_Emitters.Count; i++) count += m_Emitters[i].maxParticles;

			while (_particles.Count > count && !_particles[_particles.Count - 1]._enabled)
			{
				if (_broadPhase != null) _broadPhase.RemoveProxy(_particles.Count - 1);
				_particles.RemoveAt(_particles.Count - 1);
			}

			while (_particles.Count < count)
			{
				var particle = new FluidParticle();
				particle._proxyID = _particles.Count;
				particle._position = parkPosition;
				particle._neighbors = new int[m_MaxInteractions];
				if (_broadPhase != null) _broadPhase.AddProxy(ref particle._position);
				_particles.Add(particle);
			}

			if (_broadPhase != null) _broadPhase.SetCapacity(_particles.Count);

			System.Array.Resize(ref m_LastPositions, _particles.Count);
			System.Array.Resize(ref m_DespawnTimes, _particles.Count);
			System.Array.Resize(ref m_Contacts, _particles.Count);
		}

		/// <summary>
		/// Takes a free slot of the pool, if there is one. The force acts on the particle for one
		/// frame; its life comes from the emitter's particleLife and particleLifeJitter.
		/// </summary>
		public void SpawnParticle(FluidEmitter emitter, Vector3 position, Vector3 force)
		{
			int i = 0;
			while (i < _particles.Count && _particles[i]._enabled) i++;
			if (i == _particles.Count) return;

			var particle = _particles[i];
			particle._enabled = true;
			particle._emitter = emitter;
			particle._position = position;
			particle._mass = m_ParticleMass;
			particle._invMass = 1.0f / m_ParticleMass;
			// dt * force / mass in units per second, as a displacement per solver iteration.
			float dt = Time.deltaTime;
			particle._velocity = force * (particle._invMass * dt * dt / m_SolverIterations);
			particle._force = Vector3.zero;
			particle._density = 0;
			particle._pressure = 0;
			// A particleLife of zero or infinity, without jitter, never runs out.
			particle._timed = (emitter.particleLife > 0 || emitter.particleLifeJitter != 0) && emitter.particleLife < Mathf.Infinity;
			particle._particleLife = emitter.particleLife + UnityEngine.Random.Range(-emitter.particleLifeJitter, emitter.particleLifeJitter);
			particle._firstFrame = true;
			particle._lastQuery = -1;
			for (int j = 0; j < particle._neighbors.Length; j++) particle._neighbors[j] = -1;

			_particles[i] = particle;
			particle.SynchronizeProxy();

			m_DespawnTimes[i] = Mathf.Infinity;
			m_Contacts[i] = null;

			emitter._particles.Add(particle);
			emitter._particleCount++;
			m_ActiveParticleCount++;
		}

		/// <summary>
		/// Frees the particle's slot now and takes it off its emitter.
		/// </summary>
		public void DespawnParticle(FluidParticle particle)
		{
			int i = particle._proxyID;
			if (i < 0 || i >= _particles.Count || !_particles[i]._enabled) return;

			particle = _particles[i];
			particle._enabled = false;
			particle._velocity = Vector3.zero;
			particle._force = Vector3.zero;
			// Free slots wait in a corner of the broad phase, out of the way of the neighbour search.
			particle._position = parkPosition;
			if (_broadPhase != null) _broadPhase.MoveProxy(i, ref particle._position);
			_particles[i] = particle;
			m_ActiveParticleCount--;

			if (particle._emitter != null)
			{
				particle._emitter.RemoveParticle(particle);
				particle._emitter._particleCount--;
			}

			if (m_Contacts[i] != null)
			{
				NotifyPlugins(Contact.Exit, new Collision(Vector3.zero));
				m_Contacts[i] = null;
			}
		}

		/// <summary>
		/// Despawns the particle after the given time; the earliest of several requests holds.
		/// </summary>
		public void DespawnParticle(FluidParticle particle, float time)
		{
			int i = particle._proxyID;
			if (time <= 0)
				DespawnParticle(particle);
			else if (i >= 0 && i < _particles.Count && _particles[i]._enabled)
				m_DespawnTimes[i] = Mathf.Min(m_DespawnTimes[i], time);
		}
		#endregion

		#region Settings
		public FluidAxes dimensions
		{
			get { return m_Dimensions; }
			set { m_Dimensions = value; }
		}

		/// <summary>
		/// Edge length of the broad phase's grid, centred on the fluid plus broadPhaseOffset.
		/// </summary>
		public float broadPhaseSize
		{
			get { return m_BroadPhaseSize; }
			set { m_BroadPhaseSize = value; }
		}

		public Vector3 broadPhaseOffset
		{
			get { return m_BroadPhaseOffset; }
		}

		/// <summary>
		/// The kernel size h: particles closer than h / 2 are pushed apart at once.
		/// </summary>
		public float smoothingDistance
		{
			get { return m_SmoothingDistance; }
			set { m_SmoothingDistance = value; }
		}

		public int maxInteractions
		{
			get { return m_MaxInteractions; }
		}

		public float minimumDensity
		{
			get { return m_MinimumDensity; }
		}

		public float initialDensity
		{
			get { return m_InitialDensity; }
		}

		public float gasConstant
		{
			get { return m_GasConstant; }
		}

		public float viscosity
		{
			get { return m_Viscosity; }
		}

		public float damping
		{
			get { return m_Damping; }
		}

		public float velocityLimit
		{
			get { return m_VelocityLimit; }
		}

		public float velocityDampen
		{
			get { return m_VelocityDampen; }
		}

		public Vector3 interactiveForce
		{
			get { return m_InteractiveForce; }
		}

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; }
		}

		/// <summary>
		/// The layer the fluid is drawn on.
		/// </summary>
		public int layer
		{
			get { return m_Layer; }
			set { m_Layer = value; }
		}
		#endregion

		#region Internal
		private Vector3 parkPosition
		{
			get { return cachedTransform.position + m_BroadPhaseOffset - Vector3.one * (m_BroadPhaseSize * 0.5f); }
		}

		private void CreateSolver()
		{
			if (m_Solver != null) return;
			m_Solver = new SPHSimulationSolver(this);
			_broadPhase = new FluidIndexGrid(this);
		}

		private static int Register<T>(List<T> list, T item)
		{
			int id = list.IndexOf(item);
			if (id != -1) return id;
			list.Add(item);
			return list.Count - 1;
		}

		/// <summary>
		/// Sweeps each particle from where it was before the solve to where it is now. Triggers on
		/// the way get OnTriggerEnter; the first solid collider stops it at the surface (the motion
		/// into the surface is dropped, the rest slides along it) and gets OnCollisionEnter when the
		/// particle starts touching it. The fluid's collision plugins hear Enter, Stay and Exit.
		/// </summary>
		private void Collide(ref FluvioTimeStep timeStep)
		{
			Collider own = collider;
			for (int i = 0; i < _particles.Count; i++)
			{
				var particle = _particles[i];
				if (!particle._enabled) continue;

				Vector3 from = m_LastPositions[i], step = particle._position - from;
				float length = step.magnitude;
				RaycastHit[] hits = length > 0 ? Physics.RaycastAll(from, step, length) : new RaycastHit[0];
				Vector3 velocity = particle._velocity / timeStep.dt_iter;

				RaycastHit solid = new RaycastHit();
				for (int h = 0; h < hits.Length && solid.collider == null; h++)
				{
					if (hits[h].collider == own) continue;
					if (!hits[h].collider.isTrigger) solid = hits[h];
					else
						hits[h].collider.gameObject.SendMessage("OnTriggerEnter", own, SendMessageOptions.DontRequireReceiver);
				}

				Collider last = m_Contacts[i];
				if (solid.collider != null)
				{
					// Stopped at the surface, the rest of the step goes on along it.
					Vector3 stop = from + step * (Mathf.Max(0, solid.distance - k_SurfaceSkin) / length), rest = particle._position - stop;
					particle._position = stop + rest - solid.normal * Vector3.Dot(rest, solid.normal);
					float into = Vector3.Dot(particle._velocity, solid.normal);
					if (into < 0) particle._velocity -= solid.normal * into;
					_particles[i] = particle;
					particle.SynchronizeProxy();

					if (solid.collider == last)
					{
						NotifyPlugins(Contact.Stay, new Collision(velocity));
						continue;
					}
					if (last != null) NotifyPlugins(Contact.Exit, new Collision(velocity));
					m_Contacts[i] = solid.collider;
					solid.collider.gameObject.SendMessage("OnCollisionEnter", new Collision(velocity), SendMessageOptions.DontRequireReceiver);
					NotifyPlugins(Contact.Enter, new Collision(velocity));
				}
				else if (last != null)
				{
					m_Contacts[i] = null;
					NotifyPlugins(Contact.Exit, new Collision(velocity));
				}
			}
		}

		private void NotifyPlugins(Contact contact, Collision collision)
		{
			for (int i = 0; i < m_Plugins.Count; i++)
			{
				var plugin = m_Plugins[i] as FluidCollisionPlugin;
				if (plugin == null || !plugin.enabled || !plugin.gameObject.activeInHierarchy) continue;

				if (contact == Contact.Enter) plugin.CollisionEnter(collision);
				else if (contact == Contact.Stay) plugin.CollisionStay(collision);
				else plugin.CollisionExit(collision);
			}
		}

		private void DespawnTimed(float dt)
		{
			for (int i = 0; i < _particles.Count; i++)
			{
				if (!_particles[i]._enabled || m_DespawnTimes[i] == Mathf.Infinity) continue;

				m_DespawnTimes[i] -= dt;
				if (m_DespawnTimes[i] <= 0) DespawnParticle(_particles[i]);
			}
		}
		#endregion
	}
}
