#pragma warning disable 0618
using UnityEngine;
using BrireTix.Fluvio;
using BrireTix.Fluvio.ObjectModel;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Plugins
{
	/// <summary>
	/// Fluid Trigger sound.
	/// </summary>
	[FluvioDocumentationName("BrireTix.Fluvio.Plugins.FluidTriggerSound")]
	
	[AddComponentMenu("Fluvio/Plugins/Fluid Trigger Sound")]
	public sealed class FluidTriggerSound : FluidPlugin
	{
		#region Member Variables
		/// <summary>
		/// Gets or sets the audio source.
		/// </summary>
		/// <value>
		/// The audio source.
		/// </value>
		public AudioSource audioSource
		{
			get
			{
				return m_AudioSource;
			}
			set
			{
				m_AudioSource = value;
			}
		}
		
		[SerializeField] private AudioSource m_AudioSource = null;
		
		/// <summary>
		/// Gets or sets whether or not the sound will scale pitch with the time scale.
		/// </summary>
		/// <value>
		/// <c>true</c> if the sound will scale pitch with the time scale; otherwise, <c>false</c>.
		/// </value>
		public bool scalePitchWithTime
		{
			get
			{
				return m_ScalePitchWithTime;
			}
			set
			{
				m_ScalePitchWithTime = value;
			}
		}
		
		[SerializeField] private bool m_ScalePitchWithTime = true;
		
		/// <summary>
		/// Gets or sets the minimim particle count required to trigger the sound.
		/// </summary>
		/// <value>
		/// The minimum trigger count.
		/// </value>
		public int minTriggerCount
		{
			get
			{
				return m_MinTriggerCount;
			}
			set
			{
				m_MinTriggerCount = value;
			}
		}
		
		[SerializeField] private int m_MinTriggerCount = 3;
		
		/// <summary>
		/// Gets or sets the fade time.
		/// </summary>
		/// <value>
		/// The fade time.
		/// </value>
		public float fadeTime
		{
			get
			{
				return m_FadeTime;
			}
			set
			{
				m_FadeTime = value;
			}
		}
		
		[SerializeField] private float m_FadeTime = 2f;
		
		/// <summary>
		/// Gets or sets the trigger bounds.
		/// </summary>
		/// <value>
		/// The bounds that the sound will be triggered at.
		/// </value>
		public Bounds bounds
		{
			get
			{
				return m_Bounds;
			}
			set
			{
				m_Bounds = value;
			}
		}
		
		[SerializeField] private Bounds m_Bounds = new Bounds(Vector3.zero, Vector3.one);
		
		private int     m_TriggerCount = 0;
		private float   m_FadeTimer;
		private float   m_StartVolume 	= 1f;
		private float   m_StartPitch  	= 1f;
		#endregion
		
		#region MonoBehaviour
		
		void OnDrawGizmosSelected()
		{
			// Draw in local space so the gizmo matches the local-space containment test in
			// OnPostSolve.
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(m_Bounds.center, m_Bounds.size);
		}
		
		#endregion
		
		#region Callbacks
		
		/// <summary>
		/// Runs after each solver step. The count restarts at zero so Update only sees particles
		/// from the latest step. Positions are taken into this object's local space, so the bounds
		/// move, rotate and scale with the transform.
		/// </summary>
		private void OnPostSolve(FluvioTimeStep timeStep)
		{
			// Test if particles are in bounds, excluding disabled particles; none once detached
			m_TriggerCount = 0;
			if (!fluid) return;
			FluidParticle particle;
			for (int i = 0; i < fluid._particles.Count; i++)
			{
				particle = fluid._particles[i];
				if (!particle.enabled) continue;
				if (bounds.Contains(cachedTransform.InverseTransformPoint(particle._position))) m_TriggerCount++;
			}
		}
		
		#endregion
		
		#region Initialization
		
		protected override void Initialize()
		{
			// Cache start values of volume and pitch
			if (!m_AudioSource) m_AudioSource = audio;
			if (m_AudioSource)
			{
				m_StartVolume = m_AudioSource.volume;
				m_StartPitch = m_AudioSource.pitch;
			}
			
			// Register delegates with Fluid
			m_FadeTimer = m_FadeTime;
			fluid.OnPostSolve += OnPostSolve;

		}
		#pragma warning restore 0618
		
		protected override void OnDestroy()
		{
			// Unsubscribe so the fluid no longer calls back into this destroyed plugin.
			if (fluid) fluid.OnPostSolve -= OnPostSolve;
			base.OnDestroy();
		}
		
		#endregion
		
		#region Update
		
		void Update()
		{
			if (!m_AudioSource) return;
			
			if (m_TriggerCount >= m_MinTriggerCount)
			{
				// Sound was triggered - play it if it isn't already playing
				m_FadeTimer -= Time.deltaTime;
				// Clamping keeps the ratio within 0..1, so a later fade-out starts from full
				// volume at once.
				if (m_FadeTimer < 0f) m_FadeTimer = 0f;
				m_AudioSource.volume = Mathf.Lerp(m_StartVolume, 0f, m_FadeTimer/m_FadeTime);
				
				// Pitch follows the time scale. With a start pitch of 1 and a timeScale of 0.5,
				// the pitch is 0.5.
				if (m_ScalePitchWithTime) m_AudioSource.pitch = m_StartPitch * Time.timeScale;
				
				if (!m_AudioSource.isPlaying)
				{
					m_AudioSource.Play();
				}
			}
			else
			{
				// Sound failed to trigger - stop playing it if it started playing
				m_FadeTimer += Time.deltaTime;
				m_AudioSource.volume = Mathf.Lerp(m_StartVolume, 0f, m_FadeTimer/m_FadeTime);
				
				if (m_ScalePitchWithTime) m_AudioSource.pitch = m_StartPitch * Time.timeScale;
				
				// The timer is pinned at fadeTime so that the next trigger fades in over exactly
				// fadeTime. The volume is forced to 0 before stopping.
				if (m_FadeTimer >= m_FadeTime)
				{
					m_FadeTimer = m_FadeTime;
					
					if (m_AudioSource.isPlaying)
					{
						m_AudioSource.volume = 0f;
						m_AudioSource.Stop();
					}
				}
			}
		}
		
		#endregion
	}
}
