using System;
using BrireTix.FluvioInternal;
using UnityEngine;

namespace BrireTix.Fluvio.Plugins
{
	[AddComponentMenu("Fluvio/Plugins/Fluid Destructor")]
	[FluvioDocumentationName("BrireTix.Fluvio.Plugins.FluidDestructor")]
	public sealed class FluidDestructor : FluidPlugin
	{
		#region Serialized
		
		[SerializeField]
		private float m_DestructionTime = 0.1f;
		
		[SerializeField]
		private float m_DestructionTimeJitter = 0f;
		
		[SerializeField]
		private Bounds m_Bounds = new Bounds(Vector3.zero, Vector3.one);
		
		[SerializeField]
		private ParticleSystem m_SplashParticleSystem = null;
		
		[SerializeField]
		private int m_SplashEmissionCount = 1;
		
		[SerializeField]
		private Vector3 m_SplashEmissionOffset = Vector3.zero;
		
		[SerializeField]
		private Vector3 m_SplashEmissionEllipsoid = Vector3.zero;
		#endregion
		
		#region Unity Events
		
		private void OnDrawGizmosSelected()
		{
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(m_Bounds.center, m_Bounds.size);
		}
		#endregion
		
		#region Event Handling
		
		/// <summary>
		/// Runs after every solver step. Disabled particles are skipped, so a particle already
		/// despawned is not counted again. A destructor detached from its fluid does nothing.
		/// </summary>
		private void OnPostSolve(FluvioTimeStep timeStep)
		{
			Vector3 particleProposedPosition;
			if (!fluid) return;
			
			for (int index = 0; index < fluid._particles.Count; index++)
			{
				FluidParticle particle = fluid._particles[index];
				
				if (!particle.enabled)
					continue;
				
				// The bounds test is done in local space, so moving, rotating or scaling this
				// object moves, rotates or scales the box as well.
				if (!bounds.Contains(cachedTransform.InverseTransformPoint(particle._position)))
				{
					// With a jitter of 0.05 and a time of 0.1, each particle despawns after
					// somewhere between 0.05 and 0.15.
					float destructionTimeOffset = UnityEngine.Random.Range(-m_DestructionTimeJitter, m_DestructionTimeJitter);
					
					fluid.DespawnParticle(particle, destructionTime + destructionTimeOffset);
					
					if (m_SplashParticleSystem)
					{
						// Every despawned particle emits m_SplashEmissionCount splash particles,
						// so a count of zero or less emits none.
						for (int jndex = 0; jndex < m_SplashEmissionCount; jndex++)
						{
							// A random point in the unit sphere, scaled per axis below, gives an
							// ellipsoid spread that is also used as the splash direction. The
							// ellipsoid and the offset are vectors: the object's position is no part
							// of them.
							Vector3 randomPosition = UnityEngine.Random.insideUnitSphere;
							Vector3 ellipsoidMultiplier = cachedTransform.TransformVector(m_SplashEmissionEllipsoid);
							randomPosition.Set(randomPosition.x * ellipsoidMultiplier.x,randomPosition.y * ellipsoidMultiplier.y,randomPosition.z * ellipsoidMultiplier.z);
							particleProposedPosition = particle._position + cachedTransform.TransformVector(m_SplashEmissionOffset);
							
							m_SplashParticleSystem.Emit(particleProposedPosition + randomPosition, randomPosition * m_SplashParticleSystem.startSpeed, m_SplashParticleSystem.startSize, m_SplashParticleSystem.startLifetime, m_SplashParticleSystem.startColor);
						}
					}
				}
			}
		}
		#endregion
		
		#region Plugin Events
		
		protected override void Initialize()
		{
			// Register to the Fluid's post solve event
			fluid.OnPostSolve += OnPostSolve;
		}
		
		protected override void OnDestroy()
		{
			// Deregister from the Fluid's post solve event
			if (fluid)
				fluid.OnPostSolve -= OnPostSolve;
			
			base.OnDestroy();
		}
		#endregion
		
		#region Properties
		
		public float destructionTime
		{
			get { return m_DestructionTime; }
			set { m_DestructionTime = value; }
		}
		
		public float destructionTimeJitter
		{
			get { return m_DestructionTimeJitter; }
			set { m_DestructionTimeJitter = value; }
		}
		
		public Bounds bounds
		{
			get { return m_Bounds; }
			set { m_Bounds = value; }
		}
		
		public ParticleSystem splashParticleSystem
		{
			get { return m_SplashParticleSystem; }
			set { m_SplashParticleSystem = value; }
		}
		
		public int splashEmissionCount
		{
			get { return m_SplashEmissionCount; }
			set { m_SplashEmissionCount = value; }
		}
		
		public Vector3 splashEmissionOffset
		{
			get { return m_SplashEmissionOffset; }
			set { m_SplashEmissionOffset = value; }
		}
		
		public Vector3 splashEmissionEllipsoid
		{
			get { return m_SplashEmissionEllipsoid; }
			set { m_SplashEmissionEllipsoid = value; }
		}
		#endregion
	}
}
