/*
 * Renders the attached fluid's particles through a hidden child camera into a reduced-size
 * temporary texture, optionally blurs it, and composites it over the main camera's image. OnEnable
 * looks up the shaders and, in play mode, checks platform support and calls ResetFluidEffect. That
 * method matches the fluid material's shader against the four quality shaders, picks a replacement
 * allowed by Shader.globalMaximumLOD, and finds or creates the fluid camera. Each frame
 * OnPreRender syncs the fluid camera, swaps the material's shader and computes a distance blend,
 * which OnRenderImage uses to interpolate between the near settings and the Distance* settings.
 * OnDisable and ResetFluidEffect put the material's original shader back.
 */
using UnityEngine;
using BrireTix.Fluvio.ObjectModel;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Plugins
{
	/// <summary>
	/// An <see cref="UnityEngine.Camera"/> image effect. This is a Legacy image effect.
	/// </summary>
	[FluvioDocumentationName("BrireTix.Fluvio.Plugins.FluidEffect")]
	[ExecuteInEditMode, RequireComponent(typeof(Camera)), AddComponentMenu("Fluvio/Plugins/Legacy/Fluid Effect"), ImageEffectOpaque]
	public sealed class FluidEffect : FluidPlugin
	{
		#region Serialized Fields
		/// <summary>
		/// Looked up by name in OnEnable when left unassigned; ResetFluidEffect compares the fluid
		/// material's shader against the four quality shaders, so they must be found before it
		/// runs.
		/// </summary>
		[SerializeField, HideInInspector]
		private Shader m_ShadowCasterShader;
		
		[SerializeField, HideInInspector]
		private Shader m_BlurShader;
		
		[SerializeField, HideInInspector]
		private Shader m_CompositeShader;
		
		[SerializeField, HideInInspector]
		private Shader m_HighQualityShader;
		
		[SerializeField, HideInInspector]
		private Shader m_MediumQualityShader;
		
		[SerializeField, HideInInspector]
		private Shader m_LowQualityShader;
		
		[SerializeField, HideInInspector]
		private Shader m_MobileShader;
		
		[SerializeField]
		private bool m_CastShadows = true;
		
		/// <summary>
		/// Taken from the fluid's shared material in OnEnable; OnDisable restores the original
		/// shader on this reference.
		/// </summary>
		[SerializeField, HideInInspector]
		private Material m_Mat;
		
		/// <summary>
		/// Divides the main camera's pixel size for the particle textures; OnRenderImage treats
		/// values below 1 as 1.
		/// </summary>
		[SerializeField]
		private int m_DownsampleFactor = 1;
		
		[SerializeField]
		private float m_SkinWidth = 0.5f;
		
		[SerializeField]
		private float m_Opacity = 0.1f;
		
		/// <summary>
		/// Floored at 0.001 before being sent to shaders as _FluidThreshold.
		/// </summary>
		[SerializeField]
		private float m_Threshold = 0.125f;
		
		[SerializeField]
		private float m_EdgePower = 1.2f;
		
		/// <summary>
		/// Only its RGB is used, as the fluid camera's clear color with alpha forced to -1.
		/// </summary>
		[SerializeField]
		private Color m_CompositeColor = Color.black;
		
		/// <summary>
		/// Number of ping-pong blur passes; with 0 the blur step is skipped entirely.
		/// </summary>
		[SerializeField]
		private int m_BlurIterations = 2;
		
		[SerializeField]
		private float m_BlurSpread = 0.8f;
		
		/// <summary>
		/// When set, its distance from this camera drives m_Blend toward the Distance* settings;
		/// when null only the near settings apply.
		/// </summary>
		[SerializeField]
		private Transform m_ReferencePoint = null;
		
		/// <summary>
		/// Distances at which the blend is 0 and 1; both are squared before comparison with the
		/// squared distance.
		/// </summary>
		[SerializeField]
		private float m_MinTransition = 10f;
		
		[SerializeField]
		private float m_MaxTransition = 20f;
		
		/// <summary>
		/// Each Distance* field is the value its near counterpart is interpolated toward as m_Blend
		/// approaches 1.
		/// </summary>
		[SerializeField]
		private int m_DistanceDownsampleFactor = 1;
		
		[SerializeField]
		private float m_DistanceSkinWidth = 1f/8f;
		
		[SerializeField]
		private float m_DistanceThreshold = 0.05f;
		
		[SerializeField]
		private float m_DistanceEdgePower = 1.2f;
		
		[SerializeField]
		private int m_DistanceBlurIterations = 1;
		
		[SerializeField]
		private float m_DistanceBlurSpread = 0.4f;
		#endregion
		
		#region Unserialized Fields
		/// <summary>
		/// Fetched and released inside each OnRenderImage call; the second one receives the blurred
		/// result.
		/// </summary>
		private RenderTexture m_ParticlesRT;
		private RenderTexture m_ParticlesRT2;
		
		/// <summary>
		/// Static, so shared by every instance and built from the shaders of whichever instance
		/// first asks; any instance's OnDestroy destroys them and the getters rebuild them on next
		/// use.
		/// </summary>
		private static Material m_Material;
		private static Material m_MaterialBlur;
		
		/// <summary>
		/// Cleared when the platform lacks a depth format or the mobile shader is chosen; gates
		/// _SkinWidth and the depth texture mode.
		/// </summary>
		private bool m_UseDepthTexture = true;
		
		/// <summary>
		/// The shader the fluid material had when ResetFluidEffect recognized it; non-null means
		/// the material may be swapped and must be restored.
		/// </summary>
		private Shader m_OriginalShader;
		/// <summary>
		/// Used by the fluid camera's replacement render and put on the material when shadows are
		/// off; can be a lower tier than the original when globalMaximumLOD is too low.
		/// </summary>
		private Shader m_ReplaceShader;
		
		/// <summary>
		/// Child camera named "_Fluvio-FluidCamera", kept disabled and rendered manually in
		/// OnRenderImage.
		/// </summary>
		private Camera m_FluidCamera;
		#endregion
		
		#region Instance Properties

		private Material _material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material(m_CompositeShader);
					m_Material.hideFlags = HideFlags.HideAndDontSave;
				}
				return m_Material;
			}
		}
		
		private Material _materialBlur
		{
			get
			{
				if (m_MaterialBlur == null)
				{
					m_MaterialBlur = new Material(m_BlurShader);
					m_MaterialBlur.hideFlags = HideFlags.HideAndDontSave;
				}
				return m_MaterialBlur;
			}
		}
		#endregion
		#region Instance Methods
		
		/// <summary>
		/// Single-bit mask of the fluid's layer, computed in OnPreRender and applied to the fluid
		/// camera in OnRenderImage.
		/// </summary>
		private LayerMask m_LayerMask;
		
		/// <summary>
		/// -1 means no reference point; otherwise 0..1. With min 10, max 20 and distance 15:
		/// InverseLerp(100, 400, 225) is about 0.417, not 0.5, because squared distances are
		/// compared.
		/// </summary>
		private float m_Blend = -1f;
		
		/// <summary>
		/// Set by ResetFluidEffect in play mode when no usable shader exists; OnPreRender then
		/// turns the component off.
		/// </summary>
		private bool m_Disable = false;
		
		/// <summary>
		/// Downsamples into a quarter-size buffer, then alternates cone passes between two buffers.
		/// With 2 iterations: buffer to buffer2, buffer2 to buffer, so fromBuffer ends true and
		/// buffer is copied out.
		/// </summary>
		private void DoBlur (RenderTexture source, RenderTexture destination)
		{
			RenderTexture buffer = RenderTexture.GetTemporary(source.width/4, source.height/4, 0);
			RenderTexture buffer2 = RenderTexture.GetTemporary(source.width/4, source.height/4, 0);
			
			this.DownSample4x(source, buffer);
			
			var fromBuffer = true;
			int blurIterations;
			// The blended count is truncated: Lerp(2, 1, 0.5) is 1.5, giving 1 pass.
			if(m_Blend >= 0)
				blurIterations = (int)(Mathf.Lerp(m_BlurIterations, m_DistanceBlurIterations, m_Blend));
			else
				blurIterations = m_BlurIterations;
			
			for (int i = 0; i < blurIterations; ++i)
			{
				if (fromBuffer)
				{
					FourTapCone(buffer, buffer2, i);
				}
				else
				{
					FourTapCone(buffer2, buffer, i);
				}
				fromBuffer = !fromBuffer;
			}
			
			// fromBuffer true means the last pass wrote into buffer, or no pass ran and buffer
			// still holds the downsample.
			if (fromBuffer)
				Graphics.Blit(buffer, destination);
			else
				Graphics.Blit(buffer2, destination);
			
			RenderTexture.ReleaseTemporary(buffer);
			RenderTexture.ReleaseTemporary(buffer2);
		}
		
		/// <summary>
		/// Tap offsets widen with each pass: with spread 0.8, iterations 0, 1, 2 use 0.5, 1.3 and
		/// 2.1.
		/// </summary>
		private void FourTapCone (RenderTexture source, RenderTexture dest, int iteration)
		{
			float blurSpread;
			if(m_Blend >= 0f)
				blurSpread = (Mathf.Lerp(m_BlurSpread, m_DistanceBlurSpread, m_Blend));
			else
				blurSpread = m_BlurSpread;
			
			float off = 0.5f + iteration * blurSpread;
			Graphics.BlitMultiTap (source, dest, _materialBlur,
			                       new Vector2(-off, -off),
			                       new Vector2(-off,  off),
			                       new Vector2( off,  off),
			                       new Vector2( off, -off)
			                       );
		}
		
		// Performs one downsample pass into the given destination target.
		private void DownSample4x (RenderTexture source, RenderTexture dest)
		{
			// The shrink itself comes from the smaller destination chosen in DoBlur; this pass
			// only averages four neighboring taps.
			const float off = 1.0f;
			Graphics.BlitMultiTap (source, dest, _materialBlur,
			                       new Vector2(-off, -off),
			                       new Vector2(-off,  off),
			                       new Vector2( off,  off),
			                       new Vector2( off, -off));
		}
		
		/// <summary>
		/// Creates the blur material and composite material, finds likely shaders, and checks if image effects are supported.
		/// </summary>
		protected override void OnEnable()
		{
			// The base registers this plugin with its fluid and runs Initialize once.
			base.OnEnable();
			
			if(!m_ShadowCasterShader) m_ShadowCasterShader = Shader.Find("Hidden/Fluvio/ShadowCaster");
			if(!m_CompositeShader) m_CompositeShader = Shader.Find("Hidden/Fluvio/Composite");
			if(!m_BlurShader) m_BlurShader = Shader.Find("Hidden/Fluvio/Blur");
			
			if(!m_HighQualityShader) m_HighQualityShader = Shader.Find("Fluvio/Legacy/Fluid Shader (High Quality)");
			if(!m_MediumQualityShader) m_MediumQualityShader = Shader.Find("Fluvio/Legacy/Fluid Shader (Medium Quality)");
			if(!m_LowQualityShader) m_LowQualityShader = Shader.Find("Fluvio/Legacy/Fluid Shader (Low Quality)");
			if(!m_MobileShader) m_MobileShader = Shader.Find("Fluvio/Legacy/Mobile/Fluid Shader (Mobile)");
			
			if(fluid) m_Mat = fluid.sharedMaterial;
			
			// Shader lookups run in edit mode too, but support checks and the reset only in play
			// mode.
			if(!Application.isPlaying) return;
			
			
			if (!SystemInfo.supportsImageEffects)
			{
				Debug.Log("Current platform does not support image effects.");
				enabled = false;
			}
			else
			{
				// Disabling here still lets the depth check and ResetFluidEffect below run.
				if(!(m_CompositeShader && m_CompositeShader.isSupported))
				{
					Debug.Log("Current platform does not support the composite shader.");
					enabled = false;
				}
				
				// Without a depth format, shadows, _SkinWidth and the depth texture request are
				// all skipped.
				if(!SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Depth))
				{
					Debug.Log("Current platform does not support depth textures.");
					m_UseDepthTexture = false;
					m_CastShadows = false;
				}
				
				ResetFluidEffect();
			}
		}
		
		/// <summary>
		/// Destroys materials.
		/// </summary>
		protected override void OnDestroy()
		{
			// These are the static shared materials, so destroying one instance affects the others
			// until the getters recreate them.
			if(m_Material)
			{
				DestroyImmediate(m_Material);
			}
			if(m_MaterialBlur)
			{
				DestroyImmediate(m_MaterialBlur);
			}
			
			if(Application.isPlaying) base.OnDestroy();
		}
		
		private void OnPreRender()
		{
			// Each guard leaves cameras and the material untouched for that frame.
			if(!Application.isPlaying) return;
			if(!m_FluidCamera) return;
			if(!fluid) return;
			if(!fluid.sharedMaterial) return;

			// Reached after ResetFluidEffect found no usable shader; disabling also runs
			// OnDisable, which restores the shader.
			if(m_Disable)
			{
				enabled = false;
				return;
			}

			// Keeps the fluid camera's projection and viewport matching the main camera so both
			// images line up when composited.
			m_FluidCamera.orthographicSize = camera.orthographicSize;
			m_FluidCamera.fieldOfView = camera.fieldOfView;
			m_FluidCamera.rect = camera.rect;
			
			
			m_LayerMask = 1 << fluid.layer;
			
			// Casting shadows makes the main camera draw the fluid layer itself with the shadow
			// caster shader; otherwise that layer is culled from it and the material uses the
			// replacement shader.
			if(m_CastShadows)
			{
				camera.cullingMask |= 1 << fluid.layer;
				
				fluid.sharedMaterial.shader = m_ShadowCasterShader;
			}
			else
			{
				camera.cullingMask &= ~(1 << fluid.layer);
				
				fluid.sharedMaterial.shader = m_ReplaceShader;
			}
			
			if(m_ReferencePoint)
			{
				float sqrMag = (m_ReferencePoint.position-transform.position).sqrMagnitude;
				m_Blend = Mathf.InverseLerp(m_MinTransition*m_MinTransition, m_MaxTransition*m_MaxTransition, sqrMag);
			}
			else
				m_Blend = -1f;
			
			if(m_UseDepthTexture)
			{
				// Only requests depth when no mode is set, so a mode chosen elsewhere is kept.
				if(camera.depthTextureMode == DepthTextureMode.None)	
				{
					camera.depthTextureMode = DepthTextureMode.Depth;
				}
			}
		}
		
		/// <summary>
		/// Called by camera to apply image effect.
		/// </summary>
		/// <param name="source">
		/// A <see cref="RenderTexture"/>
		/// </param>
		/// <param name="destination">
		/// A <see cref="RenderTexture"/>
		/// </param>
		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			// Every guard below passes the image through unchanged instead of leaving the
			// destination empty.
			if(!Application.isPlaying)
			{
				Graphics.Blit(source,destination);
				return;
			}
			if(!m_FluidCamera)
			{
				Graphics.Blit(source, destination);
				return;
			}
			
			if(!fluid)
			{
				Graphics.Blit(source, destination);
				return;
			}
			
			if(!fluid.sharedMaterial)
			{
				Graphics.Blit(source,destination);
				return;
			}
			
			

			
			if(m_Blend >= 0f)
			{
				Shader.SetGlobalFloat("_FluidThreshold", Mathf.Lerp(Mathf.Max(0.001f,m_Threshold), Mathf.Max(0.001f, m_DistanceThreshold), m_Blend));
				
				Shader.SetGlobalFloat("_FluidEdgePower", Mathf.Lerp(m_EdgePower, m_DistanceEdgePower, m_Blend));
			}
			else
			{
				Shader.SetGlobalFloat("_FluidThreshold", Mathf.Max(0.001f,m_Threshold));
				
				Shader.SetGlobalFloat("_FluidEdgePower", m_EdgePower);
			}
			
			Shader.SetGlobalFloat("_FluidOpacity", m_Opacity);
			
			if(m_UseDepthTexture)
			{
				if(m_Blend >= 0f)
				{
					Shader.SetGlobalFloat("_SkinWidth",Mathf.Lerp(m_SkinWidth, m_DistanceSkinWidth, m_Blend));
				}
				else
				{
					Shader.SetGlobalFloat("_SkinWidth",m_SkinWidth);
				}
			}
			
			
			// With factor 1, distance factor 3 and blend 0.5, Lerp gives 2, so a 1920x1080 camera
			// renders particles at 960x540.
			int divider = 1;
			
			if(m_Blend >= 0f)
			{
				divider = Mathf.Max(1, (int)Mathf.Lerp(m_DownsampleFactor, m_DistanceDownsampleFactor, m_Blend));
			}
			else
			{
				divider = Mathf.Max(1, m_DownsampleFactor);
			}
			
			m_FluidCamera.cullingMask = m_LayerMask;
			
			m_FluidCamera.backgroundColor = new Color(m_CompositeColor.r,m_CompositeColor.g,m_CompositeColor.b,-1f);
			
			
			m_ParticlesRT = RenderTexture.GetTemporary((int)camera.pixelWidth/divider, (int)camera.pixelHeight/divider);
			
			m_ParticlesRT2 = RenderTexture.GetTemporary((int)camera.pixelWidth/divider, (int)camera.pixelHeight/divider);
			
			m_FluidCamera.targetTexture = m_ParticlesRT;
			
			// Only objects whose shaders carry the "Fluvio" tag are drawn, using the replacement
			// shader, into m_ParticlesRT.
			m_FluidCamera.RenderWithShader(m_ReplaceShader, "Fluvio");
			
			// Scales the source's texel offset by its size to get the offset in pixels for the
			// composite tap.
			Vector2 texelOffset = Vector2.Scale(source.GetTexelOffset(), new Vector2(source.width, source.height));
			
			// Once a reference point is set, only m_DistanceBlurIterations decides whether to
			// blur, even when m_Blend is 0.
			if((m_Blend >= 0f && m_DistanceBlurIterations > 0) || (m_Blend < 0 && m_BlurIterations > 0))
			{
				DoBlur(m_ParticlesRT, m_ParticlesRT2);
				
				// The composite is written back into source, which is then copied to destination.
				Graphics.BlitMultiTap (m_ParticlesRT2, source, _material, texelOffset);
			}
			else
			{
				Graphics.BlitMultiTap (m_ParticlesRT, source, _material, texelOffset);
			}
			
			RenderTexture.ReleaseTemporary(m_ParticlesRT);
			RenderTexture.ReleaseTemporary(m_ParticlesRT2);
			
			Graphics.Blit(source, destination);
		}

		/// <summary>
		/// Restores the fluid material's original shader.
		/// </summary>
		private void OnDisable()
		{
			// Clearing both fields lets the next ResetFluidEffect re-match the restored shader.
			if(!Application.isPlaying) return;
			if(m_OriginalShader)
			{
				m_Mat.shader = m_OriginalShader;
				m_ReplaceShader = null;
				m_OriginalShader = null;
			}
		}
		#endregion
		
		#region Instance Properties
		
		/// <summary>
		/// Plain accessors with no validation; OnPreRender and OnRenderImage read the fields every
		/// frame, so changes apply on the next render.
		/// </summary>
		public bool castShadows
		{
			get
			{
				return m_CastShadows;
			}
			set
			{
				m_CastShadows = value;
			}
		}

		public int downsampleFactor
		{
			get
			{
				return m_DownsampleFactor;
			}
			set
			{
				m_DownsampleFactor = value;
			}
		}
		
		public float skinWidth
		{
			get
			{
				return m_SkinWidth;
			}
			set
			{
				m_SkinWidth = value;
			}
		}
		
		public float opacity
		{
			get
			{
				return m_Opacity;
			}
			set
			{
				m_Opacity = value;
			}
		}
		
		public float threshold
		{
			get
			{
				return m_Threshold;
			}
			set
			{
				m_Threshold = value;
			}
		}
		
		public float edgePower
		{
			get
			{
				return m_EdgePower;
			}
			set
			{
				m_EdgePower = value;
			}
		}
		
		public Color compositeColor
		{
			get
			{
				return m_CompositeColor;
			}
			set
			{
				m_CompositeColor = value;
			}
		}
		
		public int blurIterations
		{
			get
			{
				return m_BlurIterations;
			}
			set
			{
				m_BlurIterations = value;
			}
		}
		
		public float blurSpread
		{
			get
			{
				return m_BlurSpread;
			}
			set
			{
				m_BlurSpread = value;
			}
		}
		
		public Transform referencePoint
		{
			get
			{
				return m_ReferencePoint;
			}
			set
			{
				m_ReferencePoint = value;
			}
		}
		
		public float minTransition
		{
			get
			{
				return m_MinTransition;
			}
			set
			{
				m_MinTransition = value;
			}
		}
		
		public float maxTransition
		{
			get
			{
				return m_MaxTransition;
			}
			set
			{
				m_MaxTransition = value;
			}
		}
		
		public int distanceDownsampleFactor {
			get {
				return m_DistanceDownsampleFactor;
			}
			set {
				m_DistanceDownsampleFactor = value;
			}
		}
		
		public float distanceSkinWidth {
			get {
				return m_DistanceSkinWidth;
			}
			set {
				m_DistanceSkinWidth = value;
			}
		}
		
		public float distanceThreshold {
			get {
				return m_DistanceThreshold;
			}
			set {
				m_DistanceThreshold = value;
			}
		}
		
		public float distanceEdgePower {
			get {
				return m_DistanceEdgePower;
			}
			set {
				m_DistanceEdgePower = value;
			}
		}
		
		public int distanceBlurIterations {
			get {
				return m_DistanceBlurIterations;
			}
			set {
				m_DistanceBlurIterations = value;
			}
		}
		
		public float distanceBlurSpread {
			get {
				return m_DistanceBlurSpread;
			}
			set {
				m_DistanceBlurSpread = value;
			}
		}
		
		#endregion
		
		#region Public Instance Methods
		
		/// <summary>
		/// Null until ResetFluidEffect has run with a fluid assigned.
		/// </summary>
		public Camera GetFluidCamera()
		{
			return m_FluidCamera;
		}
		
		/// <summary>
		/// Restores any swapped shader, picks a replacement for the current one, and ensures a
		/// fluid camera exists; returns early without a fluid.
		/// </summary>
		public void ResetFluidEffect()
		{
			if(!fluid) return;
			
			
			// Restoring first makes the match below see the original shader, not a replacement set
			// by OnPreRender.
			if(m_OriginalShader)
			{
				fluid.sharedMaterial.shader = m_OriginalShader;
				m_ReplaceShader = null;
				m_OriginalShader = null;
			}
			// A disable from an earlier reset is dropped; the checks below set it again if needed.
			m_Disable = false;
			
			if(fluid.sharedMaterial != null)
			{
				// Shaders are compared by their ToString text, so matching requires the quality
				// shader fields to be non-null.
				var shader = fluid.sharedMaterial.shader.ToString();
				
				// Each tier steps down as the LOD limit drops: a High shader with globalMaximumLOD
				// 450 gets the Medium replacement, and below 200 the effect is disabled.
				if(shader == m_LowQualityShader.ToString())
				{
					m_OriginalShader = m_LowQualityShader;
					if(Shader.globalMaximumLOD >= 200)
						m_ReplaceShader = m_LowQualityShader;
					else
						if(Application.isPlaying) m_Disable = true;
				}
				else
					if(shader ==  m_MediumQualityShader.ToString())
					{
						m_OriginalShader = m_MediumQualityShader;
						if(Shader.globalMaximumLOD >= 400)
							m_ReplaceShader = m_MediumQualityShader;
						else if(Shader.globalMaximumLOD >= 200)
							m_ReplaceShader = m_LowQualityShader;
						else
							if(Application.isPlaying) m_Disable = true;
					}
					else
						if(shader == m_HighQualityShader.ToString())
						{
							m_OriginalShader = m_HighQualityShader;
							if(Shader.globalMaximumLOD >= 600)
								m_ReplaceShader = m_HighQualityShader;
							else if(Shader.globalMaximumLOD >= 400)
								m_ReplaceShader = m_MediumQualityShader;
							else if(Shader.globalMaximumLOD >= 200)
								m_ReplaceShader = m_LowQualityShader;
							else
								if(Application.isPlaying) m_Disable = true;
						}
						else
							if(shader == m_MobileShader.ToString())
							{
								m_OriginalShader = m_MobileShader;
								// The mobile path also turns off depth and shadows, overriding the
								// inspector setting.
								if(Shader.globalMaximumLOD >= 100)
								{
									m_ReplaceShader = m_MobileShader;
									m_UseDepthTexture = false;
									m_CastShadows = false;
								}
								else
									if(Application.isPlaying) m_Disable = true;
							}
							else
							{
								// An unrecognized shader leaves m_OriginalShader null, so nothing
								// is swapped or restored later.
								if(Application.isPlaying)
								{
									m_Disable = true;
								}
							}
			}
			
			if(!m_FluidCamera)
			{
				// The true argument includes inactive children, so a deactivated fluid camera is
				// reused rather than duplicated.
				Camera[] cameras = GetComponentsInChildren<Camera>(true);
				foreach(Camera cam in cameras)
				{
					if(cam.name == "_Fluvio-FluidCamera")
					{
						m_FluidCamera = cam;
						break;
					}
				}
			}
			
			if(m_FluidCamera == null)
			{
				// Hidden and not saved; it copies the main camera's settings, clears to a solid
				// color, and stays disabled so only RenderWithShader draws it.
				GameObject go = new GameObject();
				go.name = "_Fluvio-FluidCamera";
				go.transform.parent = transform;
				go.hideFlags = HideFlags.HideAndDontSave;
				m_FluidCamera = go.AddComponent<Camera>();
				m_FluidCamera.CopyFrom(camera);
				m_FluidCamera.clearFlags = CameraClearFlags.SolidColor;
				m_FluidCamera.enabled = false;
			}
		}
		#endregion
	}
}
