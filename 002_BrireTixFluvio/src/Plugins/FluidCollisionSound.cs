using BrireTix.FluvioInternal;
using UnityEngine;

namespace BrireTix.Fluvio.Plugins
{
	[AddComponentMenu("Fluvio/Plugins/Fluid Collision Sound")]
	[FluvioDocumentationName("BrireTix.Fluvio.Plugins.FluidCollisionSound")]
	public sealed class FluidCollisionSound : FluidCollisionPlugin
	{
		#region Serialized
		[SerializeField]
		private AudioSource m_CollisionSource = null;
		
		[SerializeField]
		private float m_CollisionVelocity = 1f;
		
		[SerializeField]
		private int m_MinCollisions = 4;
		
		[SerializeField]
		private float m_CollisionFadeTime = 2f;
		
		[SerializeField]
		private AudioSource m_HighImpactSource = null;
		
		[SerializeField]
		private float m_ImpactVelocity = 7f;
		
		[SerializeField]
		private int m_MinHighImpactCollisions = 1;
		
		[SerializeField]
		private bool m_ScalePitchWithTime = true;
		#endregion
		
		#region Private Variables
		
		private int m_CollisionCount;
		private int m_CollisionEnterCount;
		private int m_CollisionStayCount;
		
		private float m_FadeTimer;
		
		private float m_StartVolume;
		private float m_StartPitch;
		private float m_StartPitchImpact;
		#endregion
		
		#region Plugin Events
		
		/// <summary>
		/// Start volume and pitches are saved once here; Update and the collision handlers scale
		/// and reset toward these values.
		/// </summary>
		protected override void Initialize()
		{
			// Check for Collision Source
			if (m_CollisionSource)
			{
				// Save initial volume
				m_StartVolume = m_CollisionSource.volume;
				// Save initial pitch
				m_StartPitch = m_CollisionSource.pitch;
			}
			
			// Check for High Impact Source
			if (m_HighImpactSource)
			{
				// Save initial impact pitch
				m_StartPitchImpact = m_HighImpactSource.pitch;
			}
		}
		#endregion

		#region Collision Events
		
		/// <summary>
		/// m_CollisionEnterCount is reset to zero after each high impact, so at least
		/// m_MinHighImpactCollisions enter events must occur before the next one.
		/// </summary>
		protected override void OnFluidCollisionEnter(Collision other)
		{
			// Increment the collision counts
			m_CollisionCount++;
			m_CollisionEnterCount++;
			
			// Check for High Impact Source
			if (m_HighImpactSource)
			{
				// Check if the number of collisions had exceeded the limit
				if (m_CollisionEnterCount >= m_MinHighImpactCollisions)
				{
					// Check for intense collisions
					if (other.relativeVelocity.sqrMagnitude > (m_ImpactVelocity * m_ImpactVelocity))
					{
						// Reset high impact collision count
						m_CollisionEnterCount = 0;
						
						// Check if the high impact source isn't already playing
						if (!m_HighImpactSource.isPlaying)
						{
							// Play high impact source
							m_HighImpactSource.Play();
						}
						
						// Check if pitch is scaled with time
						if (m_ScalePitchWithTime)
						{
							// Change pitch based on time scale
							m_HighImpactSource.pitch = m_StartPitchImpact * Time.timeScale;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Slow contacts decrement m_CollisionStayCount with no lower bound, so it can go below
		/// zero and then need more fast contacts to reach m_MinCollisions.
		/// </summary>
		protected override void OnFluidCollisionStay(Collision other)
		{			
			// Check for Collision Source
			if (m_CollisionSource)
			{
				// Check for collisions greater than the velocity threshold
				if (other.relativeVelocity.sqrMagnitude > (m_CollisionVelocity * m_CollisionVelocity))
				{
					// Increment collision stay count
					m_CollisionStayCount++;
					
					// Check if collisions exceed the minimum and collision counts is not zero
					if (m_CollisionStayCount >= m_MinCollisions && m_CollisionCount > 0)
					{
						// Reset collision fade timer
						m_FadeTimer = 0f;
						// Reset collision volume
						m_CollisionSource.volume = m_StartVolume;
						
						// Check if the collision source isn't playing
						if (!m_CollisionSource.isPlaying)
						{
							// Play the collision source
							m_CollisionSource.Play();
						}
					}
				}
				else
				{
					// Decrement collision stay count
					m_CollisionStayCount--;
				}
			}
		}
		
		/// <summary>
		/// Counts are clamped at zero here, even though the stay handler can push the stay count
		/// negative.
		/// </summary>
		protected override void OnFluidCollisionExit(Collision other)
		{
			if (m_CollisionCount > 0)
				m_CollisionCount--;
			if (m_CollisionEnterCount > 0)
				m_CollisionEnterCount--;
			if (m_CollisionStayCount > 0)
				m_CollisionStayCount--;
		}
		#endregion
		
		#region Unity Events
		
		/// <summary>
		/// Pitch follows Time.timeScale each frame, so slow motion lowers the pitch in proportion.
		/// </summary>
		private void Update()
		{
			if (m_CollisionSource)
			{
				if (m_ScalePitchWithTime)
				{
					m_CollisionSource.pitch = m_StartPitch * Time.timeScale;
				}
				
				// While the play condition fails, volume falls linearly; with a fade time of 2,
				// one second without enough contacts gives half of the start volume.
				if (m_CollisionStayCount < m_MinCollisions || m_CollisionCount == 0)
				{
					m_FadeTimer += Time.deltaTime;
					
					m_CollisionSource.volume = Mathf.Lerp(m_StartVolume, 0f, m_FadeTimer / m_CollisionFadeTime);
					
					if (m_FadeTimer >= m_CollisionFadeTime)
					{
						if (m_CollisionSource.isPlaying)
						{
							m_CollisionSource.volume = 0f;
							m_CollisionSource.Stop();
						}
					}
				}
			}
			
			if (m_HighImpactSource && m_HighImpactSource.isPlaying)
			{
				if (m_ScalePitchWithTime)
				{
					m_HighImpactSource.pitch = m_StartPitchImpact * Time.timeScale;
				}
			}
		}
		#endregion
		
		#region Properties
		
		public AudioSource collisionSource
		{
			get { return m_CollisionSource; }
			set { m_CollisionSource = value; }
		}
		
		public float collisionVelocity
		{
			get { return m_CollisionVelocity; }
			set { m_CollisionVelocity = value; }
		}
		
		public int minCollisions
		{
			get { return m_MinCollisions; }
			set { m_MinCollisions = value; }
		}
		
		public float collisionFadeTime
		{
			get { return m_CollisionFadeTime; }
			set { m_CollisionFadeTime = value; }
		}
		
		public AudioSource highImpactSource
		{
			get { return m_HighImpactSource; }
			set { m_HighImpactSource = value; }
		}
		
		public float impactVelocity
		{
			get { return m_ImpactVelocity; }
			set { m_ImpactVelocity = value; }
		}
		
		public int minHighImpactCollisions
		{
			get { return m_MinHighImpactCollisions; }
			set { m_MinHighImpactCollisions = value; }
		}
		
		public bool scalePitchWithTime
		{
			get { return m_ScalePitchWithTime; }
			set { m_ScalePitchWithTime = value; }
		}
		#endregion
	}
}
