/*
 * Picks one platform profile at startup, instantiates its prefabs and points the listed scene
 * attractors, emitters and plugins at the Fluid found among them. Profiles are tried in array
 * order, and the first enabled one that matches wins; a profile marked always-apply wins without
 * any checks. OnEnable does the work once and then removes the component.
 */
using System;
using BrireTix.FluvioInternal;
using UnityEngine;

namespace BrireTix.Fluvio.Profiles
{
	[FluvioDocumentationName("BrireTix.Fluvio.Profiles.FluidLoader")]
	[AddComponentMenu("Fluvio/Main/Fluid Loader")]
	public sealed class FluidLoader : FluvioBase
	{
		#region Serialized
		
		[SerializeField]
		private FluidPlatformProfile[] m_FluidProfiles = null;
		
		[SerializeField]
		private BrireTix.Fluvio.Attractors.FluidAttractor[] m_AdditionalSceneAttractors = null;
		
		[SerializeField]
		private BrireTix.Fluvio.Emitters.FluidEmitter[] m_AdditionalSceneEmitters = null;
		
		[SerializeField]
		private BrireTix.Fluvio.Plugins.FluidPlugin[] m_AdditionalScenePlugins = null;
		#endregion
		
		#region Private Methods
		
		private void ApplyProfile()
		{
			// Null and disabled profiles are skipped; the break at the end stops the loop after
			// the first profile that passes the checks.
			for (int index = 0; index < m_FluidProfiles.Length; index++)
			{
				FluidPlatformProfile currentProfile = m_FluidProfiles[index];
				
				if (!currentProfile)
					continue;
				
				if (!currentProfile.enableProfile)
					continue;
				
				// Check if group's always apply profile is checked
				if (!currentProfile.alwaysApplyProfile)
				{
					// Check if platform matches
					if (currentProfile.platform != Application.platform)
						continue;
					
					// Only check for iPhone generation if it is enabled and the app platform is iPhone
					if (currentProfile.checkIphoneGeneration && Application.platform == RuntimePlatform.IPhonePlayer)
					{
						// Perform reflection to check for iPhone generation
						System.Type iPhoneGenerationType = typeof(Vector3).Assembly.GetType("UnityEngine.iPhone");
						
						// When the iPhone type is absent from the engine assembly, the generation
						// check is passed rather than failed.
						if (iPhoneGenerationType != null)
						{
							System.Reflection.PropertyInfo generationProperty = iPhoneGenerationType.GetProperty("generation", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
							int iPhoneGen = (int) generationProperty.GetValue(null, null);
							
							if ((int)currentProfile.iPhoneGeneration != iPhoneGen)
								continue;
						}
					}
					
					// float.CompareTo gives -1, 0 or 1 when the stored dpi is below, equal to or
					// above the screen's, and the profile is kept only when that sign equals the
					// int value of resolutionComparison; with dpi 300 on a 326 dpi screen the sign
					// is -1.
					if (currentProfile.checkDpi && currentProfile.dpi.CompareTo(Screen.dpi) != (int)currentProfile.resolutionComparison)
					{
						continue;
					}
				}
				
				Fluid generatedFluid = null;
				
				// Instantiate prefabs
				foreach (GameObject prefab in currentProfile.prefabs)
				{
					if (prefab != null)
					{
						GameObject newPrefab = Instantiate(prefab) as GameObject;
						
						// Only the root object of each instantiated prefab is searched, and the
						// first Fluid found is kept.
						if (!generatedFluid)
							generatedFluid = newPrefab.GetComponent<Fluid>();
					}
				}
				
				// Fluid could be null if it wasnt added in a selected prefab
				if (generatedFluid)
				{
					// Assign additional attractors to fluid
					foreach (BrireTix.Fluvio.Attractors.FluidAttractor fluidAttractor in m_AdditionalSceneAttractors)
					{
						fluidAttractor.fluid = generatedFluid;
					}
					
					// Assign additional emitters to fluid
					foreach (BrireTix.Fluvio.Emitters.FluidEmitter fluidEmitter in m_AdditionalSceneEmitters)
					{
						fluidEmitter.fluid = generatedFluid;
					}
					
					// Assign additional plugins to fluid
					foreach (BrireTix.Fluvio.Plugins.FluidPlugin fluidPlugin in m_AdditionalScenePlugins)
					{
						fluidPlugin.fluid = generatedFluid;
					}
				}
				
				// Reached whether or not a Fluid was found, so a matching profile without one
				// still ends the search.
				break;
			}
		}
		#endregion
		
		#region Unity Events
		
		private void OnEnable()
		{
			ApplyProfile();

            // Removes only this component, so OnEnable never runs a second time and the
            // instantiated prefabs stay.
            Destroy(this);
		}
		#endregion
		
		#region Properties
		
		public FluidPlatformProfile[] fluidProfiles
		{
			get { return m_FluidProfiles; }
			set { m_FluidProfiles = value; }
		}
		
		public BrireTix.Fluvio.Attractors.FluidAttractor[] additionalSceneAttractors
		{
			get { return m_AdditionalSceneAttractors; }
			set { m_AdditionalSceneAttractors = value; }
		}
		
		public BrireTix.Fluvio.Emitters.FluidEmitter[] additionalSceneEmitters
		{
			get { return m_AdditionalSceneEmitters; }
			set { m_AdditionalSceneEmitters = value; }
		}
		
		public BrireTix.Fluvio.Plugins.FluidPlugin[] additionalScenePlugins
		{
			get { return m_AdditionalScenePlugins; }
			set { m_AdditionalScenePlugins = value; }
		}
		#endregion
	}
}
