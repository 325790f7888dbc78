/*
 * Advances a particle fluid with smoothed particle hydrodynamics and supplies the spiky kernel
 * used for pressure. All stages work on the fluid's _particles list, loading a particle into a
 * local, changing it and writing it back by index. PreSolve retires particles that stray too far
 * or run out of life; neighbor search fills each particle's _neighbors with list indices and marks
 * unused slots -1; density and pressure come from those neighbors; paired forces follow; and
 * IntegrateVelocities moves particles, separates overlapping pairs and pins them to the simulated
 * plane. Neighbors must exist before density, and density and pressure before forces.
 */
using UnityEngine;
using BrireTix.Fluvio.ObjectModel;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Solvers
{
    /// <summary>
    /// Runs the SPH simulation.
    /// </summary>
    sealed internal class SPHSimulationSolver : IFluidSolver, IFluidTreeQueryCallback
    {
        /// <summary>
        /// The fluid whose _particles list every method reads and writes back by index; its
        /// settings are read through this reference on each use.
        /// </summary>
        private Fluid           m_Fluid;

        /// <summary>
        /// Kernel size taken from smoothingDistance; neighbors are searched out to twice this
        /// radius, compared as squared distances to avoid square roots. Example: smoothingDistance
        /// 0.5 gives a search radius of 1.0 and a squared radius of 1.0.
        /// </summary>
        private float           m_CellSpace;
        private float           m_CellSpace2;
        private float           m_CellSpace2Sq;

        /// <summary>
        /// Separation distance for IntegrateVelocities: pairs closer than half the kernel size are
        /// pushed apart. With smoothingDistance 0.5 that is 0.25, squared 0.0625.
        /// </summary>
        private float           m_MinDistance;
        private float           m_MinDistanceSq;

        /// <summary>
        /// Kernels for density, pressure gradient and viscosity Laplacian, all sized to the same
        /// smoothing distance.
        /// </summary>
        private SmoothingKernel m_GeneralKernel;
        private SmoothingKernel m_PressureKernel;
        private SmoothingKernel m_ViscosityKernel;

        /// <summary>
        /// Scratch state shared between FindNeighborsInternal and the broad-phase callback: the
        /// particle being queried and how many of its _neighbors slots are filled so far. Only
        /// meaningful during one query.
        /// </summary>
        private FluidParticle   m_QueryParticle;
        private int             m_QueryCount;

        /// <summary>
        /// Gates FindNeighbors, Solve and IntegrateVelocities only; StartSolverFrame, ClearForces
        /// and Synchronize run regardless of it.
        /// </summary>
        private bool            m_Enabled;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; } 


        /// <summary>
        /// Constructs the <see cref="SPHSimulationSolver"/>.
        /// </summary>
        /// <param name="fluid"></param>
        public SPHSimulationSolver(Fluid fluid)
        {
            m_Fluid = fluid;

            // Must run before any stage, since the radii start at zero and the kernels at null.
            SetCellSpace(fluid);

            enabled = true;
        }

        /// <summary>
        /// Updates the cell space parameters, in response to initialzation/destruction/size changes.
        /// </summary>
        /// <param name="fluid"></param>
        public void SetCellSpace(Fluid fluid)
        {
            // Call again whenever smoothingDistance changes, or the search radius, separation
            // distance and kernels keep the old size.
            m_CellSpace = fluid.smoothingDistance;
            m_CellSpace2 = m_CellSpace * 2.0f;
            m_CellSpace2Sq = m_CellSpace2 * m_CellSpace2;

            m_MinDistance = 0.5f * m_CellSpace;
            m_MinDistanceSq = m_MinDistance * m_MinDistance;

            // The first call creates the kernels; later calls resize the existing instances
            // through Initialize.
            if (m_GeneralKernel == null)
            {
                m_GeneralKernel = new Poly6Kernel(fluid.smoothingDistance);
                m_PressureKernel = new SpikyKernel(fluid.smoothingDistance);
                m_ViscosityKernel = new ViscosityKernel(fluid.smoothingDistance);
            }
            else
            {
                m_GeneralKernel.Initialize(m_CellSpace);
                m_PressureKernel.Initialize(m_CellSpace);
                m_ViscosityKernel.Initialize(m_CellSpace);
            }
        }

        /// <summary>
        /// Zeroes all forces acting upon particles.
        /// </summary>
        public void ClearForces()
        {
            FluidParticle particle;

            // CalculateForces and SolveSPH only add to _force, so it has to be zeroed between
            // steps or forces from the previous step carry over. Disabled particles are cleared
            // too.
            for (int i = 0; i < m_Fluid._particles.Count; i++)
            {
                particle = m_Fluid._particles[i];
                particle._force = Vector3.zero;
                m_Fluid._particles[i] = particle;
            }
        }

        /// <summary>
        /// Synchronize particle proxies, in preparation for the particle solver step.
        /// </summary>
        public void Synchronize()
        {
            // Covers every particle, enabled or not, and nothing is written back afterwards.
            for (int i = 0; i < m_Fluid._particles.Count; i++)
            {
                m_Fluid._particles[i].SynchronizeProxy();
            }
        }

        /// <summary>
        /// Entry point for the <see cref="SPHSimulationSolver"/> execution.
        /// </summary>
        /// <param name="timeStep"></param>
        public void StartSolverFrame(ref FluvioTimeStep timeStep)
        {
            // Only the PreSolve housekeeping runs here, and it is not gated by enabled.
            PreSolve(ref timeStep);
        }

        /// <summary>
        /// Query particles for neighbors, storing a reference to them in each particle.
        /// </summary>
        public void FindNeighbors()
        {
            if (!enabled)
                return;

            FluidProfiler.BeginStopwatch("Neighbor Search", false);
            FindNeighborsInternal();
            FluidProfiler.EndStopwatch(false);

            // Read right after EndStopwatch, so the value covers only FindNeighborsInternal.
            m_Fluid._neighborSearchTime = FluidProfiler.StopwatchTime();
        }

        /// <summary>
        /// Execute the particle solver step.
        /// </summary>
        /// <param name="timeStep"></param>
        public void Solve(ref FluvioTimeStep timeStep)
        {
            if (!enabled)
                return;

            m_Fluid._densityAndPressureTime = 0;
            m_Fluid._sphTime = 0;

            // Density and pressure go first because SolveSPH divides by neighbor density and uses
            // both pressures.
            FluidProfiler.BeginStopwatch("Density and Pressure", false);
            CalculateDensityAndPressure();
            FluidProfiler.EndStopwatch(false);

            m_Fluid._densityAndPressureTime = FluidProfiler.StopwatchTime();

            FluidProfiler.BeginStopwatch("SPH", false);
            CalculateForces(ref timeStep);
            FluidProfiler.EndStopwatch(false);

            m_Fluid._sphTime = FluidProfiler.StopwatchTime();
        }

        /// <summary>
        /// Initialize and pre-process the particles.
        /// </summary>
        /// <param name="timeStep"></param>
        private void PreSolve(ref FluvioTimeStep timeStep)
        {
            FluidParticle particle;
            for (int i = 0; i < m_Fluid._particles.Count; i++)
            {
                particle = m_Fluid._particles[i];

                if (!particle.enabled)
                    continue;

                // An emitter whose maxParticleDistance is infinite skips the distance test;
                // otherwise a particle farther than that from its emitter is despawned and not
                // written back.
                if (particle._emitter.maxParticleDistance < Mathf.Infinity)
                {
                    if (Vector3.Distance(particle._position, particle._emitter.transform.position) > particle._emitter.maxParticleDistance)
                    {
                        m_Fluid.DespawnParticle(particle);
                        continue;
                    }
                }
                // Timed particles lose dt of life each frame and are despawned once life reaches
                // zero or below. Example: life 0.05 with dt 0.02 stores 0.03.
                if (particle._timed)
                {
                    particle._particleLife -= timeStep.dt;

                    if (particle._particleLife <= 0)
                    {
                        m_Fluid.DespawnParticle(m_Fluid._particles[i]);
                        continue;
                    }
                }

                m_Fluid._particles[i] = particle;
            }
        }

        /// <summary>
        /// Find the particle neighbors of every particle.
        /// </summary>
        private void FindNeighborsInternal()
        {
            int i, j;
            for (i = 0; i < m_Fluid._particles.Count; i++)
            {
                // Kept in a field so the callback can append to this particle's _neighbors.
                m_QueryParticle = m_Fluid._particles[i];

                if (!m_QueryParticle.enabled)
                    continue;

                if (m_Fluid._broadPhase != null)
                {
                    // With a broad phase, a particle already queried at the current tree version
                    // keeps its previous neighbor list and is skipped; the version is recorded
                    // before the new query.
                    if (m_QueryParticle._lastQuery == m_Fluid._broadPhase.version)
                        continue;

                    m_QueryParticle._lastQuery = m_Fluid._broadPhase.version;
                }

                m_QueryCount = 0; // always reset the index for each query
                if (m_Fluid._broadPhase != null)
                {
                    // query the tree for neighboring particle proxies
                    m_Fluid._broadPhase.Query(this, ref m_QueryParticle._position, m_CellSpace2);

                    // Slots after the last hit get -1, which every later loop treats as empty. The
                    // broad-phase path does not apply maxInteractions.
                    for (j = m_QueryCount; j < m_QueryParticle._neighbors.Length; j++)
                    {
                        m_QueryParticle._neighbors[j] = -1;
                    }
                }
                else
                {
                    // legacy neighbor iteration (burns CPU like no tomorrow)
                    int n = 0;
                    // This fallback is O(n²) and stops at maxInteractions or a full _neighbors;
                    // as in the broad-phase path, the slots after the last hit are marked -1.
                    for (j = 0; j < m_Fluid._particles.Count && n < m_Fluid.maxInteractions && n < m_QueryParticle._neighbors.Length; j++)
                    {
                        if (i != j && (m_QueryParticle._position - m_Fluid._particles[j]._position).sqrMagnitude <= m_CellSpace2Sq)
                            m_QueryParticle._neighbors[n++] = j;
                    }
                    for (; n < m_QueryParticle._neighbors.Length; n++)
                        m_QueryParticle._neighbors[n] = -1;
                }

                // Stores the particle with its new neighbor list and query version.
                m_Fluid._particles[i] = m_QueryParticle;
            }
        }

        /// <summary>
        /// Callback for the neighbor search query.
        /// </summary>
        /// <param name="particleProxyID"></param>
        /// <returns></returns>
        bool IFluidTreeQueryCallback.FluidTreeQueryCallback(int particleProxyID)
        {
            // The query particle itself is skipped, and the query continues.
            if (m_QueryParticle._proxyID == particleProxyID)
                return true;

            // Once every slot is filled, further proxies are not recorded and false is returned to
            // the broad phase.
            if (m_QueryCount >= m_QueryParticle._neighbors.Length)
                return false;

            // The proxy ID is used directly as an index into _particles. Only proxies within twice
            // the kernel size, by squared distance, are kept; the rest are passed over while still
            // returning true.
            FluidParticle particle = m_Fluid._particles[particleProxyID];

            // get distance to all neighboring particles within a certain distance
            if ((m_QueryParticle._position - particle._position).sqrMagnitude <= m_CellSpace2Sq)
                m_QueryParticle._neighbors[m_QueryCount++] = (particleProxyID);

            return true;
        }

        /// <summary>
        /// Calculates the density/pressure for every particle.
        /// </summary>
        private void CalculateDensityAndPressure()
        {
            Vector3 distance;
            FluidParticle particle, neighbor;
            for (int i = 0; i < m_Fluid._particles.Count; i++)
            {
                particle = m_Fluid._particles[i];

                if (!particle.enabled)
                    continue;

                // Density is rebuilt from zero each step as the particle's own mass times the
                // general kernel, summed over enabled neighbors; the particle is not in its own
                // list, and -1 slots are skipped.
                particle._density = 0;

                for (int j = 0; j < particle._neighbors.Length; j++)
                {
                    if (particle._neighbors[j] == -1)
                        continue;

                    neighbor = m_Fluid._particles[particle._neighbors[j]];

                    if (!neighbor.enabled)
                        continue;

                    // get distance to neighbor
                    distance = particle._position - neighbor._position;

                    // compute density
                    particle._density += particle._mass * m_GeneralKernel.Calculate(ref distance);
                }

                // The minimumDensity floor keeps a particle with no neighbors from having zero
                // density, which SolveSPH divides by, when the floor is positive. Pressure is then
                // gasConstant times the excess over initialDensity, e.g. 10 × (1.2 − 1.0) = 2, and
                // is negative below initialDensity.
                particle._density = Mathf.Max(particle._density, m_Fluid.minimumDensity);

                // compute pressure
                particle._pressure = m_Fluid.gasConstant * (particle._density - m_Fluid.initialDensity);

                m_Fluid._particles[i] = particle;
            }
        }

        /// <summary>
        /// Calculate internal forces and integrate total forces in the particle simulation.
        /// </summary>
        /// <param name="timeStep"></param>
        private void CalculateForces(ref FluvioTimeStep timeStep)
        {
            int last = m_Fluid._particles.Count;
            FluidParticle particle, neighbor;

            for (int i = 0; i < last; i++)
            {
                particle = m_Fluid._particles[i];

                if (!particle.enabled)
                    continue;

                // A particle in its first frame gets no force this step, not even
                // interactiveForce; only its cleared flag is stored.
                if (particle._firstFrame)
                {
                    particle._firstFrame = false; 
                    m_Fluid._particles[i] = particle; // store changes to particle
                    continue;
                }

                // interactiveForce is spread over the solver iterations through inv_iter.
                particle._force += m_Fluid.interactiveForce * timeStep.inv_iter;

                for (int j = 0; j < particle._neighbors.Length; j++)
                {
                    if (particle._neighbors[j] == -1)
                        continue;

                    neighbor = m_Fluid._particles[particle._neighbors[j]];

                    // Each pair is solved once, from the side whose index is above the neighbor's
                    // proxy ID; SolveSPH applies equal and opposite forces to both, so the other
                    // side needs no second pass.
                    if (neighbor._proxyID >= i)
                        continue;

                    if (!neighbor.enabled)
                        continue;

                    // A neighbor in its first frame takes no pair force; its flag is cleared and
                    // stored.
                    if (neighbor._firstFrame)
                    {
                        neighbor._firstFrame = false;
                        m_Fluid._particles[particle._neighbors[j]] = neighbor; // store changes to neighbor
                        continue;
                    }

                    // solve forces with SPH equations
                    SolveSPH(ref particle, ref neighbor);

                    // The neighbor is stored at once because its force changed; the particle is
                    // stored after all its pairs.
                    m_Fluid._particles[particle._neighbors[j]] = neighbor; // store changes to neighbor
                }

                m_Fluid._particles[i] = particle; // store changes to particle
            }
        }

        /// <summary>
        /// Solve forces with SPH equations.
        /// </summary>
        /// <param name="particle"></param>
        /// <param name="neighbor"></param>
        private void SolveSPH(ref FluidParticle particle, ref FluidParticle neighbor)
        {
            // estimate gradient and laplacian
            Vector3 distance = particle._position - neighbor._position;
            Vector3 kernelValue;

            // -----gradient-----

            // estimate pressure
            float pressure = neighbor._mass * (particle._pressure + neighbor._pressure) / (2.0f * neighbor._density);

            // pressure related force
            kernelValue = m_PressureKernel.CalculateGradient(ref distance);
            // Pressure is the mean of both pressures times neighbor mass over neighbor density.
            // The spiky gradient of distance, which is particle minus neighbor, points toward the
            // neighbor, so positive pressure pushes both apart below and negative pressure pulls
            // them together.
            kernelValue *= pressure;

            // Example with kernel size 1 and positive _factor F: distance (0.5,0,0) gives gradient
            // (−0.75F,0,0); pressure 2 makes it (−1.5F,0,0), so the particle gains +1.5F along x,
            // away from the neighbor at lower x.
            particle._force -= kernelValue;
            neighbor._force += kernelValue;

            // -----laplacian-----

            // estimate viscosity
            float viscosity = neighbor._mass * m_ViscosityKernel.CalculateLaplacian(ref distance) * m_Fluid.viscosity * (1.0f / neighbor._density);

            // viscosity related force
            kernelValue = neighbor._velocity - particle._velocity;
            // Viscosity pulls the particle's velocity toward the neighbor's, scaled by the
            // viscosity Laplacian, the fluid viscosity and neighbor mass over neighbor density;
            // the neighbor receives the opposite, so the pair's forces cancel.
            kernelValue *= viscosity;

            particle._force += kernelValue;
            neighbor._force -= kernelValue;
        }

        /// <summary>
        /// Integrates forces accumulated in previous steps.
        /// </summary>
        /// <param name="timeStep"></param>
        /// <param name="gravity"></param>
        public void IntegrateVelocities(ref FluvioTimeStep timeStep, ref Vector3 gravity)
        {
            if (!enabled)
                return;

            FluidParticle particle, neighbor;
            int last = m_Fluid._particles.Count;

            for (int i = 0; i < last; i++)
            {
                particle = m_Fluid._particles[i];

                // Disabled particles keep their state. For enabled ones, acceleration is force
                // times inverse mass plus gravity; velocity gains dt2_iter times it and is then
                // added to position with no time factor, so _velocity acts as a displacement per
                // iteration.
                if (!particle.enabled)
                    continue;

                // calculate acceleration
                Vector3 acceleration = particle._force * particle._invMass;

                // integrate gravity
                acceleration += gravity;

                // calculate change in velocity
                Vector3 dV = timeStep.dt2_iter * acceleration;

                // change the velocity of particle
                particle._velocity += dV;

                // dampen velocity
                particle._velocity *= Mathf.Clamp01(1.0f - timeStep.dt_iter * m_Fluid.damping);

                // Above the limit, velocityDampen takes that share of the excess speed away.
                if (particle._velocity.sqrMagnitude > m_Fluid.velocityLimit * m_Fluid.velocityLimit)
                    particle._velocity = Vector3.ClampMagnitude(particle._velocity, m_Fluid.velocityLimit + (particle._velocity.magnitude - m_Fluid.velocityLimit) * (1 - Mathf.Clamp01(m_Fluid.velocityDampen)));

                // extrapolate the new position
                particle._position += particle._velocity;

                // Damping above scales velocity by Clamp01(1 − dt_iter × damping), e.g. 0.01 × 5
                // gives 0.95, while a large damping stops the particle. The speed limit with limit
                // 10, speed 14 and velocityDampen 0.25 clamps to 10 + 4 × 0.75 = 13.
                for (int j = 0; j < particle._neighbors.Length; j++)
                {
                    if (particle._neighbors[j] == -1)
                        continue;

                    neighbor = m_Fluid._particles[particle._neighbors[j]];

                    if (!neighbor.enabled)
                        continue;

                    if (neighbor._proxyID >= i)
                        continue;

                    // Only neighbors with a lower proxy ID are checked, so each pair is separated
                    // once. dV points from the particle to the neighbor.
                    dV = neighbor._position - particle._position;
                    float distanceSq = dV.sqrMagnitude;

                    // break up slush
                    if (distanceSq < m_MinDistanceSq)
                    {
                        // Overlap case: scaling dV by 0.5 × (d − min)/d reverses it and makes it
                        // half the overlap, so each particle moves half and they end exactly min
                        // apart. Example: min 0.25, d 0.15 gives scale −1/3 and a 0.05 shift each.
                        // Velocities get the same shift.
                        if (distanceSq > 1e-05f)
                        {
                            // particles touch! collision!
                            float d = Mathf.Sqrt(distanceSq);
                            dV *= 0.5f * (d - m_MinDistance) / d;

                            // push particles
                            neighbor._position -= dV;
                            neighbor._velocity -= dV;

                            particle._position += dV;
                            particle._velocity += dV;

                            // The neighbor is stored now; the particle is stored once all its
                            // neighbors are handled.
                            m_Fluid._particles[particle._neighbors[j]] = neighbor;
                        }
                        else
                        {
                            // particles are on top of each other... nudge them a bit
                            float n;
                            // push particles
                            n = 0.5f * m_MinDistance;
                            // Near-coincident pairs have no usable direction and would divide by a
                            // tiny d, so they are split by half the min distance each along an
                            // axis inside the simulated plane: z for XZ, otherwise y, which lies
                            // in both XY and YZ.
                            if (m_Fluid.dimensions == FluidAxes.XZ)
                            {
                                neighbor._position.z -= n;
                                neighbor._velocity.z -= n;

                                particle._position.z += n;
                                particle._velocity.z += n;
                            }
                            else
                            {
                                neighbor._position.y -= n;
                                neighbor._velocity.y -= n;

                                particle._position.y += n;
                                particle._velocity.y += n;
                            }
                            m_Fluid._particles[particle._neighbors[j]] = neighbor;
                        }
                    }
                }

                // Constraints run after the push so the position passed to the proxy and stored in
                // the list stays on the simulated plane.
                ApplyPositionAndVelocityConstraints(ref particle);

                // update particle bounds
                particle.SynchronizeProxy();

                // store particle
                m_Fluid._particles[i] = particle;
            }
        }

        /// <summary>
        /// Apply axes constraints for 2D particle simulation.
        /// </summary>
        /// <param name="particle"></param>
        public void ApplyPositionAndVelocityConstraints(ref FluidParticle particle)
        {
            // Pins the dropped axis to the fluid transform's coordinate and zeroes velocity along
            // it; a dimensions value not listed leaves the particle unchanged.
            switch (m_Fluid.dimensions)
            {
                case FluidAxes.XY:
                    particle._position.z = m_Fluid.cachedTransform.position.z;
                    particle._velocity.z = 0;
                    break;
                case FluidAxes.XZ:
                    particle._position.y = m_Fluid.cachedTransform.position.y;
                    particle._velocity.y = 0;
                    break;
                case FluidAxes.YZ:
                    particle._position.x = m_Fluid.cachedTransform.position.x;
                    particle._velocity.x = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// Spiky function smoothing kernel.
    /// </summary>
    sealed internal class SpikyKernel : SmoothingKernel
    {
        /// <summary>
        /// Default <see cref="SpikyKernel"/> constructor.
        /// </summary>
        public SpikyKernel()
            : base()
        {
        }

        /// <summary>
        /// <see cref="SpikyKernel"/> constructor w/ optional parameters.
        /// </summary>
        /// <param name="kernelSize"></param>
        public SpikyKernel(float kernelSize)
            : base(kernelSize)
        {
        }

        /// <summary>
        /// _factor is recomputed from _kernelSize6 and scales both Calculate and CalculateGradient.
        /// </summary>
        protected override void CalculateFactor()
        {
            _factor = 15.0f / (Mathf.PI * _kernelSize6);
        }

        /// <summary>
        /// Returns _factor × (kernel size − r)³ inside the kernel and zero beyond it. Example with
        /// kernel size 1 and r = 0.5: 0.125 × _factor.
        /// </summary>
        public override float Calculate(ref Vector3 distance)
        {
            float r2 = distance.sqrMagnitude;

            if (r2 > _kernelSizeSq)
                return 0;

            // The squared distance is raised to _minKernelSize, so very close pairs use that
            // floor.
            if (r2 < _minKernelSize)
                r2 = _minKernelSize;

            float v = _kernelSize - Mathf.Sqrt(r2);
            return _factor * v * v * v;
        }

        public override Vector3 CalculateGradient(ref Vector3 distance)
        {
            float r2 = distance.sqrMagnitude;

            if (r2 > _kernelSizeSq)
                return Vector3.zero;

            // The same floor keeps r from being zero when _minKernelSize is positive, since r is a
            // divisor here.
            if (r2 < _minKernelSize)
                r2 = _minKernelSize;

            float r = Mathf.Sqrt(r2);
            // v is negative for r below the kernel size, so the returned vector is distance scaled
            // by v and points opposite to distance.
            float v = -_factor * 3.0f * (_kernelSize - r) * (_kernelSize - r) / r;
            return new Vector3(distance.x * v, distance.y * v, distance.z * v);
        }
    }
}
