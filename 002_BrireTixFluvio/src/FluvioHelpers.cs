using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using BrireTix.Fluvio.Emitters;
using BrireTix.Fluvio.ObjectModel;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio
{
	#region Enums
	/// <summary>
	/// Fluid resolution comparison.
	/// </summary>
	public enum ResolutionComparison
	{
		/// <summary>
		/// The resolution is greater than the reference.
		/// </summary>
		Greater		= 1,
		/// <summary>
		/// The resolution is less than the reference.
		/// </summary>
		LessThan	= -1,
		/// <summary>
		/// The resolution is equal with the reference.
		/// </summary>
		Equal		= 0
	}

	/// <summary>
	/// Fluid axes.
	/// </summary>
	public enum FluidAxes
	{
		/// <summary>
		/// X, Y and Z axes are all enabled.
		/// </summary>
		XYZ = 0,
		/// <summary>
		/// X and Y axes are both true; Z axis is false.
		/// </summary>
		XY = 1,
		/// <summary>
		/// X and Z axes are both true; Y axis is false.
		/// </summary>
		XZ = 2,
		/// <summary>
		/// Y and Z axes are both true; X axis is false.
		/// </summary>
		YZ = 3
	};

	/// <summary>
	/// Fluid broad phase type.
	/// </summary>
	public enum FluidBroadPhaseType
	{
		/// <summary>
		/// No broad phase.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// Index grid.
		/// </summary>
		IndexGrid = 1,
	}

	#endregion

	#region Internal
	
	internal static class FluvioHelpers
	{
		/// <summary>
		/// The search starts on the component's own object and walks up through its parents. It
		/// returns the first match, or null once the root has been passed.
		/// </summary>
		public static T GetComponentUpwards<T>(Component component) where T : Component
		{
			var p = component.transform;
			while (p)
			{
				var c = p.GetComponent<T>();
				if (c) return c;
				
				p = p.transform.parent;
			}
			
			return default(T);
		}
		
		/// <summary>
		/// Returns true without changes when a fluid is already assigned. baseObj must implement
		/// IFluidObject, otherwise obj is null and the assignments below throw.
		/// </summary>
		public static bool FindLikelyParentFluid(Fluid currentFluid, FluvioBase baseObj, string name)
		{
			if (currentFluid) return true; // Fluid was already assigned
			
			// Track down a Fluid if none was assigned
			// Try to find a fluid one level "up", and then expand to all other objects
			var obj = baseObj as IFluidObject;
			var fluid = baseObj.GetComponent<Fluid>();
			if (fluid) obj.fluid = fluid;
			else
			{
				fluid = GetComponentUpwards<Fluid>(baseObj.cachedTransform);
				
				if (fluid)
				{
					obj.fluid = fluid;
				}
				else
				{
					// Last resort is the first fluid in Fluid.All(), whether or not it is related
					// to this object.
					var fluids = Fluid.All();
					if (fluids.Length > 0) obj.fluid = fluids[0];
				}
			}
			// Log with the given name and the concrete type, then report failure.
			if (!obj.fluid)
			{
				Debug.LogError(name + " ("+obj.GetType()+"): no Fluid found!");
				return false;
			}
			return true;
		}
	}
	#endregion
}

namespace BrireTix.Fluvio.ObjectModel
{
	#region Delegates
	
	/// <summary>
	/// Fluid emission callback.
	/// </summary>
	public delegate void FluidEmissionCallback(FluidEmitter emitter, int count);

	/// <summary>
	/// Allocation delegate.
	/// </summary>
	public delegate void AllocationDelegate(int oldCount, int newCount);

	#endregion
}
