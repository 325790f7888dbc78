using UnityEngine;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio
{
	/// <summary>
	/// A base class for every Fluvio class.
	/// </summary>
	public abstract class FluvioBase : MonoBehaviour
	{
		/// <summary>
		/// The local position, rotation, and scale of this object.
		/// </summary>
		public Transform cachedTransform {
			// The Unity null check also catches a destroyed Transform, so a stale serialized
			// reference is refetched instead of returned.
			get {
				if(!m_CachedTransform) m_CachedTransform = transform;
				return m_CachedTransform;
			}
		}
		
		/// <summary>
		/// Serialized so the cached reference survives domain reloads and saves; hidden because it
		/// is bookkeeping only.
		/// </summary>
		[SerializeField][HideInInspector]
		private Transform m_CachedTransform = null;
		
		/// <summary>
		/// Should the Fluvio Editor be expanded to show this component?
		/// </summary>
		[HideInInspector]
		public bool _EDITOR_foldout = true;
		
		/// <summary>
		/// Does this component have a Fluvio Editor that supports the saving and loading of presets?
		/// </summary>
		[HideInInspector]
		public bool _EDITOR_supportsSaveAndLoad = true;
	}
}
