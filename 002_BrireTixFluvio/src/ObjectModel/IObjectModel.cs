/*
 * Declares the contracts shared by the fluid simulation's parts: a reset event, a link from an
 * object to its Fluid, a broad phase that tracks particle proxies by integer ID and answers radius
 * queries through a callback, and a solver that takes that callback role and exposes per-step
 * stages.
 */
using System;
using UnityEngine;

namespace BrireTix.Fluvio.ObjectModel
{
    public delegate void ResetDelegate(IResettable obj);

    public interface IResettable
    {
        /// <summary>
        /// Handlers receive the object being reset as an IResettable through ResetDelegate.
        /// </summary>
        event ResetDelegate OnResetObject;

        void ResetObject();
    }

    public interface IFluidObject
    {
        Fluid fluid { get; set; }
    }

    internal interface IFluidBroadPhase : IDisposable, IResettable
    {
        FluidBroadPhaseType broadPhaseType { get; }

        void Initialize(Fluid fluid);

        /// <summary>
        /// The returned ID is the handle that RemoveProxy and MoveProxy take.
        /// </summary>
        int AddProxy(ref Vector3 position);

        void RemoveProxy(int ID);

        void MoveProxy(int ID, ref Vector3 position);

        void Rebalance();

        void SetCapacity(int count);

        void Query(IFluidTreeQueryCallback callback, ref Vector3 position, float radius);

        int DrawDebug(Camera camera);
        bool isDirty { get; }
        long version { get; }
        void SetDirty();
    }

    
    internal interface IFluidTreeQueryCallback
    {
        bool FluidTreeQueryCallback(int particleProxyID);
    }

    public delegate void SolverDelegate(FluvioTimeStep timeStep);

    /// <summary>
    /// Because IFluidSolver extends IFluidTreeQueryCallback, a solver can be passed straight to
    /// IFluidBroadPhase.Query.
    /// </summary>
    internal interface IFluidSolver : IFluidTreeQueryCallback
    {
        bool enabled { get; set; }

        void Synchronize();

        void ClearForces();

        void SetCellSpace(Fluid fluid);

        void StartSolverFrame(ref FluvioTimeStep timeStep);

        void FindNeighbors();

        void Solve(ref FluvioTimeStep timeStep);

        void IntegrateVelocities(ref FluvioTimeStep timeStep, ref Vector3 gravity);

        void ApplyPositionAndVelocityConstraints(ref FluidParticle particle);
    }
}
