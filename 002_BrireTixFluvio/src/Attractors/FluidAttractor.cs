using System;
using System.Collections.Generic;
using BrireTix.Fluvio.ObjectModel;
using UnityEngine;

namespace BrireTix.Fluvio.Attractors
{
    /// <summary>
    /// Base class for components that attract fluid particles
    /// </summary>
    public abstract class FluidAttractor : FluvioBase, IFluidObject
    {
        private void Reset()
        {
            FluvioHelpers.FindLikelyParentFluid(m_Fluid, this, nameof(FluidAttractor));
        }

        /// <summary>
        /// Registration is attempted on every enable, but _attractorID is reset only by the fluid
        /// setter, so re-enabling does not add the attractor twice.
        /// </summary>
        void OnEnable()
        {
            // Add the attractor to the fluid.
            if (_attractorID == -1 && m_Fluid)
                _attractorID = m_Fluid.AddAttractor_INTERNAL_CALL(this);

            // If we've already initialized once, return. We don't need to initialize anything again.
            if (m_Initialized)
                return;

            // Find the likely parent.
            if (FluvioHelpers.FindLikelyParentFluid(m_Fluid, this, nameof(FluidAttractor)))
            {
                // Initialize.
                Initialize();
                m_Initialized = true;
            }
        }

        void OnDestroy()
        {
            // Remove if destroyed.
            if (m_Fluid && _attractorID != -1)
                m_Fluid.RemoveAttractor(this);
        }

        /// <summary>
        /// Each step restores lifetime flags on last step's captured particles, recollects
        /// particles within range, then pulls each captured particle toward its assigned point and
        /// scales its velocity.
        /// </summary>
        internal void UpdateAttractor(ref FluvioTimeStep timeStep)
        {
            if (!enabled || !gameObject.activeInHierarchy)
                return;

            // Only pausing turns the flags off, so only then are they restored.
            if(m_PauseParticleLife)
            for (int i = 0; i < _particleCount; ++i)
            {
                int proxy = _particles[i]._proxyID;
                if (proxy < 0 || proxy >= m_Fluid._particles.Count)
                {
                    continue;
                }

                FluidParticle data = m_Fluid._particles[proxy];
                if (!data.enabled)
                    continue;

                // Recomputes whether the particle ages from its emitter's settings: it is timed
                // when life is positive or jittered, and never when life is infinite.
                data._timed = (data.emitter.particleLife > 0 || data.emitter.particleLifeJitter != 0) && data.emitter.particleLife < Mathf.Infinity;

                _particles[i] = data;
                m_Fluid._particles[data._proxyID] = data;
            }

            _particles.Clear();

            _particleCount = 0;

            // attractor center
            var position = cachedTransform.InverseTransformPoint(GetAttractorCenter());

            // Squared radius so the range check avoids a square root; the default 10 gives 100.
            var maxDistanceSq = m_MaxParticleDistance * m_MaxParticleDistance;
            // Loop through every particle on the fluid
            for (int i = 0; i < m_Fluid._particles.Count; i++)
            {
                var particle = m_Fluid._particles[i];

                // We have maxed out the capacity for this bad boy
                if (_particleCount >= m_MaxParticles)
                    break;

                if (!particle.enabled)
                {
                    continue;
                }

                // Both points are taken into the attractor's local space, so a scaled transform
                // changes the effective radius.
                if ((cachedTransform.InverseTransformPoint(particle._position) - position).sqrMagnitude > maxDistanceSq)
                    continue;

                // With pausing on, a particle that was captured in the last step too has its
                // lifetime timer turned off.
                if (m_PauseParticleLife)
                    // Compare against attractor particles
                    foreach (var lastParticle in _lastParticles)
                        if (particle._proxyID == lastParticle._proxyID)
                        {
                            particle._timed = false;
                            m_Fluid._particles[i] = particle;
                            break;
                        }

                _particles.Add(particle);
                _particleCount++;
            }

            // update velocity
            for (var i = 0; i < _particleCount; ++i)
            {
                var particle = _particles[i];

                // Determine the attractor position.
                Vector3 attractorPosition = GetAttractorPosition(particle._proxyID % m_MaxParticles);

                particle.AddForce((attractorPosition - particle.position).normalized * m_AttractionForce);
                // Applied every step, so the default 0.9 leaves about 35% of the velocity after 10
                // steps.
                particle._velocity *= m_VelocityMultiplier;

                m_Fluid._particles[particle._proxyID] = particle;
            }

            _lastParticles.Clear();
            _lastParticles.AddRange(_particles);


        }

        /// <summary>
        /// Returns the world-space target for a slot; indices past the table end reuse its last
        /// entry. An empty table gives index -1 and throws.
        /// </summary>
        protected virtual Vector3 GetAttractorPosition(int index)
        {
            if (_pointTable == null) return GetAttractorCenter();

            index = Mathf.Min(_pointTable.Length - 1, index);
            return cachedTransform.TransformPoint(_pointTable[index]);
        }


        /// <summary>
        /// The start method resets the point table of the attractor
        /// </summary>
        protected virtual void Initialize()
        {
            ResetPointTable();
        }

        /// <summary>
        /// Resizing keeps existing entries and zero-fills new ones, so base attractors pull resized
        /// slots toward the local origin.
        /// </summary>
        public virtual void ResetPointTable()
        {
            Array.Resize(ref _pointTable, m_MaxParticles);
        }

        protected virtual Vector3 GetAttractorCenter()
        {
            return cachedTransform.position;
        }


        /// <summary>
        /// Is this attractor full to capacity?
        /// </summary>
        public bool fullCapacity
        {
            get { return _particleCount >= m_MaxParticles; }
        }

        /// <summary>
        /// The fluid to which this attractor is attached
        /// </summary>
        public Fluid fluid
        {
            get { return m_Fluid; }
            // Moving to another fluid unregisters from the old one first. Assigning null
            // unregisters and leaves the attractor without a fluid.
            set
            {
                if (m_Fluid != null)
                {
                    m_Fluid.RemoveAttractor(this);
                    _attractorID = -1;
                }

                if (value != null)
                {
                    _attractorID = value.AddAttractor(this);
                }
                m_Fluid = value;
            }
        }

        /// <summary>
        /// Gets the attractor particle count
        /// </summary>
        public int particleCount
        {
            get { return _particleCount; }
        }

        /// <summary>
        /// Get the particle data
        /// </summary>
        public FluidParticle[] particles
        {
            get
            {
                var data = new FluidParticle[_particleCount];

                _particles.CopyTo(data);

                return data;
            }
        }

        /// <summary>
        /// Resizes the caller's array to exactly the current count before copying.
        /// </summary>
        public void GetParticles(ref FluidParticle[] particles)
        {
            Array.Resize(ref particles, _particleCount);
            GetParticles(particles);
        }

        public int GetParticles(FluidParticle[] particles)
        {
            if (particles == null) throw new ArgumentNullException(nameof(particles));

            var count = Mathf.Min(_particleCount, particles.Length);
            for (int i = 0; i < count; ++i)
            {
                particles[i] = _particles[i];
            }

            return count;
        }

        /// <summary>
        /// The maximum particles to which this attractor applies
        /// </summary>
        public int maxParticles
        {
            get { return m_MaxParticles; }
            set
            {
                if (m_MaxParticles != value)
                {
                    m_MaxParticles = value;
                    ResetPointTable();
                }
            }
        }

        /// <summary>
        /// The maximum distance a particle can be for it to be attracted by this attractor
        /// </summary>
        public float maxParticleDistance
        {
            get { return m_MaxParticleDistance; }
            set { m_MaxParticleDistance = value; }
        }

        /// <summary>
        /// The weight of the given attraction
        /// </summary>
        public float attractionForce
        {
            get { return m_AttractionForce; }
            set { m_AttractionForce = value; }
        }
        
        /// <summary>
        /// The multiplier for how much the velocity of a given particle should be reduced
        /// </summary>
        public float velocityMultiplier
        {
            get { return m_VelocityMultiplier; }
            set { m_VelocityMultiplier = value; }
        }

        /// <summary>
        /// Whether to decay particles' lifetime (time to live)
        /// </summary>
        public bool pauseParticleLife
        {
            get { return m_PauseParticleLife; }
            set { m_PauseParticleLife = value; }
        }

        /// <summary>
        /// The center of the attractor
        /// </summary>
        public Vector3 attractorCenter
        {
            get { return GetAttractorCenter(); }
        }

        [SerializeField] private Fluid m_Fluid = null;
        [SerializeField] private int m_MaxParticles = 100;
        [SerializeField] private float m_MaxParticleDistance = 10.0f;
        [SerializeField] private float m_AttractionForce = 400.0f;
        [SerializeField] private float m_VelocityMultiplier = .9f;
        [SerializeField] private bool m_PauseParticleLife = true;

        [HideInInspector][SerializeField] protected Vector3[] _pointTable = null;

        internal List<FluidParticle> _particles = new List<FluidParticle>(100);
        internal List<FluidParticle> _lastParticles = new List<FluidParticle>(100);

        internal int _attractorID = -1;

        private bool m_Initialized = false;
        internal int _particleCount = 0;

    }
}
