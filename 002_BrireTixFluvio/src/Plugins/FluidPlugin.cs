using System;
using UnityEngine;
using BrireTix.FluvioInternal;
using BrireTix.Fluvio.ObjectModel;

namespace BrireTix.Fluvio.Plugins
{
	/// <summary>
	/// Use this as a base class when writing Fluvio plugins.
	/// </summary>
	public abstract class FluidPlugin : FluvioBase, IFluidObject 
	{
		#region Instance Fields and Properties
		
		/// <summary>
		/// The Fluid associated with this plugin. Can be set at run-time.
		/// </summary>
		public Fluid fluid {
			get {
				return m_Fluid;
			}
			// The old fluid is always detached first, so a plugin is never registered with two
			// fluids at once.
			set {
				if(m_Fluid != null)
				{
					m_Fluid.RemovePlugin(this);
					_pluginID = -1;
				}
				// Assigning null detaches and leaves the plugin without a fluid.
				if(value != null)
				{
					_pluginID = value.AddPlugin(this);
				}
				m_Fluid = value;
			}
		}
		
		
		[SerializeField]
		private Fluid m_Fluid = null;
		
		/// <summary>
		/// Internal use only.
		/// </summary>
		[NonSerialized]
		internal int _pluginID = -1;
		
		/// <summary>
		/// Used to verify that this plugin has been initialized properly.
		/// </summary>
		private bool m_Initialized = false;
		
		#endregion
		
		#region Instance Methods
		
		#region Unity Builtins
		
		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor, so a parent fluid
		/// can be found up front.
		/// </summary>
		private void Reset ()
		{
			FluvioHelpers.FindLikelyParentFluid(m_Fluid, this, "FluidPlugin");
		}
		
		/// <summary>
		/// Virtual implementation of the built-in Unity callback. To be overriden on a script-by-script basis.
		/// </summary>
		protected virtual void OnEnable()
		{
			// An ID of -1 means not registered; this re-registers after deserialization, since
			// _pluginID is not serialized.
			if(_pluginID == -1 && m_Fluid != null)
				_pluginID = m_Fluid.AddPlugin_INTERNAL_CALL(this);
			
			// Initialize runs at most once per instance, and only after a parent fluid has been
			// found; otherwise each enable retries.
			if(!m_Initialized)
			{
				if(FluvioHelpers.FindLikelyParentFluid(m_Fluid, this, "FluidPlugin"))
				{	
					Initialize();
					m_Initialized = true;
				}
			}
		}
		
		/// <summary>
		/// Virtual implementation of the built-in Unity callback. To be overriden on a script-by-script basis.
		/// </summary>
		protected virtual void OnDestroy()
		{
			// Only unregisters if the fluid still exists and this plugin holds an ID.
			if(m_Fluid && _pluginID != -1)
				m_Fluid.RemovePlugin(this);
		}
		
		/// <summary>
		/// Called once when the plugin is first enabled with a fluid. To be overriden on a script-by-script basis.
		/// </summary>
		protected virtual void Initialize()
		{
			// This Function is left empty for simplicity, since we do not
			// know how to initialize this particular plugin.
			
			// Since this function is virtual, and we cannot guarantee that programmers override it...
			// ...it is supposed that they will know whether or not they need to call base.Initialize().
			// For future reference, however, it is not necessary to call base.Initialize().
		}
		
		#endregion
		
		#endregion
	}
}
