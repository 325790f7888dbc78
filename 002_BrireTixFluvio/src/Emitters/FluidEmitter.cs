using System;
using System.Collections.Generic;
using UnityEngine;
using BrireTix.Fluvio.ObjectModel;

namespace BrireTix.Fluvio.Emitters
{
    /// <summary>
    /// The base class for all Fluvio emitters.
    /// </summary>
    /// <remarks>
    /// Use <see cref="FluidEmitter"/> to derive new emitter types.
    /// </remarks>
    /// <seealso cref="FluidLineEmitter"/>
    public abstract class FluidEmitter : FluvioBase, IFluidObject, IResettable
    {
        #region Events

        private event ResetDelegate OnResetObject_INTERNAL;
        private event FluidEmissionCallback OnFluidEmission_INTERNAL;

        /// <summary>
        /// A callback delegate, that is called when a fluid resets.
        /// </summary>
        public event ResetDelegate OnResetObject
        {
            add
            {
                OnResetObject_INTERNAL += value;
            }

            remove
            {
                OnResetObject_INTERNAL -= value;
            }
        }

        /// <summary>
        /// A callback delegate, that is called when the emitter is about to emit 1 or more particles.
        /// </summary>
        public event FluidEmissionCallback OnFluidEmission
        {
            add
            {
                OnFluidEmission_INTERNAL += value;
            }

            remove
            {
                OnFluidEmission_INTERNAL -= value;
            }
        }

        #endregion Events

        #region Internal/Outside API

        /// <summary>
        /// Holds this emitter's live particles. RemoveParticle takes entries out by proxy id, and
        /// _particleCount is read separately.
        /// </summary>
        internal List<FluidParticle> _particles = new List<FluidParticle>(100);

        [SerializeField]
        private Fluid m_Fluid = null;

        [SerializeField]
        private bool m_Emit = true;

        [SerializeField]
        private int m_Emission = 1;

        [SerializeField]
        private int m_MaxParticles = 100;

        [SerializeField]
        private float m_MinEmitTime = 0.01f;

        [SerializeField]
        private float m_InitialDelay = 0.1f;

        [SerializeField]
        private bool m_OneShotOnMax = false;

        [SerializeField]
        private float m_MaxParticleDistance = Mathf.Infinity;

        [SerializeField]
        private float m_EmitterLife = Mathf.Infinity;

        [SerializeField]
        private float m_ParticleLife = Mathf.Infinity;

        [SerializeField]
        private float m_ParticleLifeJitter = 0;

        [SerializeField]
        private float m_ForceMultiplier = 1;

        internal int _emitterID = -1;
        internal int _particleCount = 0;

        private bool m_Initialized = false;
        private bool m_Emitting = false;
        private float m_EmitterTime = 0;
        private float m_EmitterPulse = 0;
        /// <summary>
        /// Play-mode writes to maxParticles go here and are applied to m_MaxParticles only by
        /// CheckMaxParticles. Until then, the getter and the emission limits use this pending
        /// value.
        /// </summary>
        private int m_MaxParticlesTemp = 0;

        /// <summary>
        /// Changes the emission point of each particle that is emitted.
        /// </summary>
        /// <returns>EmissionPoint.</returns>
        protected abstract Vector3 ChangeEmitPosition();

        /// <summary>
        /// Changes the emission force of each particle that is emitted.
        /// </summary>
        /// <returns>ForceDirection.</returns>
        protected abstract Vector3 ChangeEmitForce();

        private void Reset()
        {
            FluvioHelpers.FindLikelyParentFluid(m_Fluid, this, "FluidEmitter");
        }

        /// <summary>
        /// Despawns in reverse order so that entries removed from _particles during the loop do not
        /// shift items that have not been visited yet. m_Fluid must be set whenever particles
        /// exist.
        /// </summary>
        private void OnDisable()
        {
            if (m_Emit)
            {
                StopEmission();
            }

            // Despawn all particles.
            for (int i = _particles.Count - 1; i >= 0; i--)
            {
                m_Fluid.DespawnParticle(_particles[i]);
            }

            m_Initialized = false;
        }

        private void OnEnable()
        {
            // Clears any pending maxParticles change, so the pending and applied values start out
            // equal.
            m_MaxParticlesTemp = m_MaxParticles;

            if (_emitterID == -1 && m_Fluid)
                _emitterID = m_Fluid.AddEmitter_INTERNAL_CALL(this);

            if (!m_Initialized)
            {
                if (FluvioHelpers.FindLikelyParentFluid(m_Fluid, this, "FluidEmitter"))
                {
                    Initialize();

                    if (m_Emit)
                    {
                        StartEmission();
                    }

                    m_Initialized = true;
                }
            }
        }

        private void OnDestroy()
        {
            if (m_Fluid && _emitterID != -1)
                m_Fluid.RemoveEmitter(this);
        }

        private void StartEmission()
        {
            m_EmitterTime = 0;
            m_EmitterPulse = m_MinEmitTime;
        }

        private void StopEmission()
        {
            m_Emitting = false;
        }

        /// <summary>
        /// Timing runs in stages. First m_EmitterTime builds up to initialDelay. Then each time the
        /// pulse reaches minEmitTime, one batch is emitted and the pulse resets to 0. With the
        /// defaults of 0.01 and dt of 0.02, that is one batch every other step.
        /// </summary>
        internal void UpdateEmitter(ref FluvioTimeStep timeStep)
        {
            // activeInHierarchy is false too when a parent is inactive, as after OnDisable.
            if (!enabled || !gameObject.activeInHierarchy)
                return;

            if (m_EmitterTime < m_InitialDelay)
            {
                m_EmitterTime += timeStep.dt;
            }
            else
            {
                if (m_EmitterPulse < m_MinEmitTime)
                {
                    m_EmitterPulse += timeStep.dt;
                }
                else
                {
                    m_EmitterPulse = 0;

                    // A zero, negative or infinite emitterLife means the emitter never expires.
                    // Expiry also sets emit to false, so emission has to be restarted explicitly.
                    if (m_EmitterLife > 0 && m_EmitterLife < Mathf.Infinity && m_EmitterTime >= m_EmitterLife)
                    {
                        m_Emitting = false;
                        emit = false;
                    }
                    else
                    {
                        if (m_Emit)
                        {
                            m_Emitting = true;

                            int newParticles = 0;

                            // Editor optimization divides both the cap and the batch size by the
                            // downsample factor. For example, 100 max with a factor of 4 gives 25.
                            // A batch is never divided below 1.
                            int max = m_Fluid._editorOptimization ? maxParticles / m_Fluid._editorDownsample : maxParticles;

                            if (particleCount < max)
                            {
                                int emitCount = (m_Fluid._editorOptimization && emission > 1) ? Mathf.Max(1, emission / m_Fluid._editorDownsample) : emission;

                                for (int i = 0; i < emitCount; i++)
                                {
                                    // The check is repeated for every particle because
                                    // particleCount is expected to rise as each one spawns.
                                    if (particleCount < max)
                                    {
                                        EmitOne(false);

                                        newParticles++;
                                    }
                                }
                            }
                            else
                            {
                                // With oneShotOnMax, reaching the cap turns emit off and returns
                                // before the time is advanced.
                                if (oneShotOnMax)
                                {
                                    m_Emitting = false;
                                    emit = false;
                                    return;
                                }
                            }

                            if (newParticles > 0)
                            {
                                if (OnFluidEmission_INTERNAL != null)
                                    OnFluidEmission_INTERNAL.Invoke(this, newParticles);
                            }
                        }

                        // m_EmitterTime only advances on pulse steps, so emitterLife is measured
                        // from the first emission and counts only the steps that fire a pulse.
                        m_EmitterTime += timeStep.dt;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a pending maxParticles change and reports whether one happened, so the caller
        /// can reallocate.
        /// </summary>
        internal bool CheckMaxParticles()
        {
            if (m_MaxParticlesTemp != m_MaxParticles)
            {
                m_MaxParticles = m_MaxParticlesTemp;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches by proxy id rather than by reference and removes only the first match.
        /// </summary>
        internal void RemoveParticle(FluidParticle particle)
        {
            for (int i = 0; i < _particles.Count; i++)
            {
                if (_particles[i]._proxyID == particle._proxyID)
                {
                    _particles.RemoveAt(i);

                    return;
                }
            }
        }

        /// <summary>
        /// Initialize the emitter.
        /// </summary>
        protected virtual void Initialize()
        {
            // Default Behavior: Do nothing.
        }

        /// <summary>
        /// Gets the emission center.
        /// </summary>
        /// <returns>The emission center.</returns>
        protected virtual Vector3 GetEmissionCenter()
        {
            return cachedTransform.position;
        }

        /// <summary>
        /// The fluid instance to add particles to. Automatically disables the emitter if null.
        /// </summary>
        public Fluid fluid
        {
            get
            {
                return m_Fluid;
            }

            // The fluid is detached first. Assigning null leaves the emitter without a fluid, and
            // disabled.
            set
            {
                if (m_Fluid != null)
                {
                    m_Fluid.RemoveEmitter(this);
                    _emitterID = -1;
                }

                if (value != null)
                {
                    _emitterID = value.AddEmitter(this);
                }

                m_Fluid = value;
                if (value == null)
                    enabled = false;
            }
        }

        /// <summary>
        /// Emits 1 particle.
        /// </summary>
        public void EmitOne()
        {
            if (m_Fluid == null)
                return;

            // When the fluid's pool is fully active, the emitter's cap is raised by one and more
            // particles are allocated before spawning.
            EmitOne(m_Fluid._particles.Count == m_Fluid.activeParticleCount);
        }

        /// <summary>
        /// Emits 1 particle; Optionally increasing the maxParticle value of the emitter if there are no inactive particles in the pool.
        /// </summary>
        /// <param name="increaseMaxParticles">If set to <c>true</c> increases the emitters maxParticles count by 1.</param>
        public void EmitOne(bool increaseMaxParticles)
        {
            if (m_Fluid == null)
                return;

            // Both the applied and pending max are raised together, so that CheckMaxParticles does
            // not undo the increase.
            if (increaseMaxParticles)
            {
                m_MaxParticles += 1;
                m_MaxParticlesTemp += 1;
                m_Fluid.AllocateParticles();
            }

            m_Fluid.SpawnParticle(this, ChangeEmitPosition(), ChangeEmitForce());
        }

        /// <summary>
        /// Emits 1 particle; Using the defined values, which may differ from the emitters fields.
        /// </summary>
        /// <param name="position">The particles emission position.</param>
        /// <param name="force">The particles emission force.</param>
        public void EmitOne(Vector3 position, Vector3 force)
        {
            if (m_Fluid == null)
                return;

            EmitOne(position, force, m_Fluid._particles.Count == m_Fluid.activeParticleCount);
        }

        /// <summary>
        /// Emits 1 particle; Using the defined values, which may differ from the emitters fields.
        /// </summary>
        /// <param name="position">The particles emission position.</param>
        /// <param name="force">The particles emission force.</param>
        /// <param name="increaseMaxParticles">If set to <c>true</c> increases the emitters maxParticles count by 1.</param>
        public void EmitOne(Vector3 position, Vector3 force, bool increaseMaxParticles)
        {
            if (m_Fluid == null)
                return;

            if (increaseMaxParticles)
            {
                m_MaxParticles += 1;
                m_MaxParticlesTemp += 1;
                m_Fluid.AllocateParticles();
            }

            m_Fluid.SpawnParticle(this, position, force);
        }

        /// <summary>
        /// Emits 1 particle; Setting its position and force to the specified particles position and force values.
        /// </summary>
        /// <param name="particle">The particle you wish to base values off of.</param>
        public void EmitOne(FluidParticle particle)
        {
            if (m_Fluid == null)
                return;

            EmitOne(particle._position, particle._force, m_Fluid._particles.Count == m_Fluid.activeParticleCount);
        }

        /// <summary>
        /// Emits 1 particle; Setting its position and force to the specified particles position and force values.
        /// </summary>
        /// <param name="particle">The particle you wish to base values off of.</param>
        /// <param name="increaseMaxParticles">If set to <c>true</c> increases the emitters maxParticles count by 1.</param>
        public void EmitOne(FluidParticle particle, bool increaseMaxParticles)
        {
            EmitOne(particle._position, particle._force, increaseMaxParticles);
        }

        /// <summary>
        /// Emit particles at the emitters specified rate until maxParticles has been reached, or emit is set to false.
        /// </summary>
        public void Emit()
        {
            emit = true;
        }

        /// <summary>
        /// Emit particles at the emitters specified rate until maxParticles has been reached, or emit is set to false.
        /// </summary>
        public void Emit(bool emit)
        {
            this.emit = emit;
        }

        /// <summary>
        /// Emit the specified amount of particles; Generally used as a one-shot function.
        /// </summary>
        public void Emit(int particles)
        {
            if (m_Fluid == null)
                return;

            emit = true;
            // Raises the cap by the requested count on top of the current max and turns on rate
            // emission. The extra particles are then released at the emission rate rather than all
            // at once.
            m_MaxParticles += particles;
            m_MaxParticlesTemp += particles;
            m_Fluid.AllocateParticles();
        }

        /// <summary>
        /// Gets the particles at the time of accessing.
        /// </summary>
        /// <remarks>
        /// This method may produce a large amount of garbage if used in Update/FixedUpdate/LateUpdate.
        /// </remarks>
        public FluidParticle[] particles
        {
            get
            {
                // The array is sized from _particleCount, so CopyTo throws if _particles holds
                // more entries than that.
                var particlesCopy = new FluidParticle[_particleCount];

                _particles.CopyTo(particlesCopy);

                return particlesCopy;
            }
        }

        /// <summary>
        /// Copies particles from the emitter to the specified array.
        /// </summary>
        public void GetParticles(ref FluidParticle[] particles)
        {
            // Resizes the caller's array to exactly the live count, reusing it when it is already
            // that size.
            Array.Resize(ref particles, _particleCount);

            GetParticles(particles);
        }

        /// <summary>
        /// Copies particles from the emitter to the specified array.
        /// </summary>
        public int GetParticles(FluidParticle[] particles)
        {
            if (particles == null)
                throw new ArgumentNullException("particles");

            int count = Mathf.Min(_particleCount, particles.Length);

            for (int i = 0; i < count; i++)
            {
                particles[i] = _particles[i];
            }

            return count;
        }

        /// <summary>
        /// Tells the emitter to emit particles at a given time rate.
        /// </summary>
        public bool emit
        {
            get
            {
                return m_Emit;
            }

            set
            {
                // Only a real change of state restarts or stops the timers. Setting the same value
                // again leaves the timing as it was.
                if (value == true && m_Emit == false)
                {
                    StartEmission();
                }
                else if (value == false && m_Emit == true)
                {
                    StopEmission();
                }

                m_Emit = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this emitter is emitting.
        /// </summary>
        /// <value><c>true</c> if this instance is emitting; otherwise, <c>false</c>.</value>
        public bool isEmitting
        {
            get
            {
                // Always false outside play mode. It also requires m_Fluid to be set.
                return Application.isPlaying && m_Emitting && particleCount < (m_Fluid._editorOptimization ? maxParticles / m_Fluid._editorDownsample : maxParticles);
            }
        }

        /// <summary>
        /// The amount of particles emitted over a given time rate.
        /// </summary>
        public int emission
        {
            get
            {
                return m_Emission;
            }

            set
            {
                m_Emission = value;
            }
        }

        /// <summary>
        /// The maximum limit of allowed particles for this emitter.
        /// </summary>
        public int maxParticles
        {
            get
            {
                return m_MaxParticlesTemp;
            }

            // In edit mode the serialized value is written directly, and the pending one with it.
            // In play mode the change stays pending until CheckMaxParticles.
            set
            {
                if (!Application.isPlaying)
                    m_MaxParticles = m_MaxParticlesTemp = value;
                else if (m_MaxParticlesTemp != value)
                {
                    m_MaxParticlesTemp = value;
                }
            }
        }

        /// <summary>
        /// The minimum amount of time that must be passed before new particles can be emitted.
        /// </summary>
        public float minEmitTime
        {
            get
            {
                return m_MinEmitTime;
            }

            set
            {
                m_MinEmitTime = value;
            }
        }

        /// <summary>
        /// The amount of time in seconds before this emitter actually starts emitting.
        /// </summary>
        public float initialDelay
        {
            get
            {
                return m_InitialDelay;
            }

            set
            {
                m_InitialDelay = value;
            }
        }

        /// <summary>
        /// When true, will stop emitting when maxParticles is met.
        /// </summary>
        public bool oneShotOnMax
        {
            get
            {
                return m_OneShotOnMax;
            }

            set
            {
                m_OneShotOnMax = value;
            }
        }

        /// <summary>
        /// The max distance from this emitter a particle lives, before being destroyed.
        /// </summary>
        public float maxParticleDistance
        {
            get
            {
                return m_MaxParticleDistance;
            }

            set
            {
                m_MaxParticleDistance = value;
            }
        }

        /// <summary>
        /// Total time this emitter persists as an emitter, after being enabled.
        /// </summary>
        /// <value>The emitter life.</value>
        public float emitterLife
        {
            get
            {
                return m_EmitterLife;
            }

            set
            {
                m_EmitterLife = value;
            }
        }

        /// <summary>
        /// Time a particle persists in the simulation, after being emitted.
        /// </summary>
        public float particleLife
        {
            get
            {
                return m_ParticleLife;
            }

            set
            {
                m_ParticleLife = value;
            }
        }

        /// <summary>
        /// Variance of particle persistance in the simulation, after being emitted.
        /// </summary>
        public float particleLifeJitter
        {
            get
            {
                return m_ParticleLifeJitter;
            }

            set
            {
                m_ParticleLifeJitter = value;
            }
        }

        /// <summary>
        /// Specifies the linear force multiplier, that is applied to the velocity of any emitted particle.
        /// </summary>
        public float forceMultiplier
        {
            get
            {
                return m_ForceMultiplier;
            }

            set
            {
                m_ForceMultiplier = value;
            }
        }

        /// <summary>
        /// The amount of active particles emitted, that have not been destroyed through natural means.
        /// </summary>
        public int particleCount
        {
            get
            {
                return _particleCount;
            }
        }

        /// <summary>
        /// Gets the center of the emission surface.
        /// </summary>
        public Vector3 emissionCenter
        {
            get
            {
                return GetEmissionCenter();
            }
        }

        #endregion Internal/Outside API

        /// <summary>
        /// Resets the object back to emitter defaults.
        /// </summary>
        /// <remarks>
        /// This will reset emission and despawn all particles.
        /// </remarks>
        public void ResetObject()
        {
            // Does nothing until OnEnable has found a fluid and initialized the emitter.
            if (!m_Initialized)
                return;

            if (m_Emit)
            {
                StopEmission();
            }

            // Despawn all particles.
            for (int i = _particles.Count - 1; i >= 0; i--)
            {
                m_Fluid.DespawnParticle(_particles[i]);
            }

            if (m_Emit)
            {
                StartEmission();
            }

            if (OnResetObject_INTERNAL != null)
                OnResetObject_INTERNAL.Invoke(this);
        }
    }
}
