/*
 * Holds one set of per-platform settings as a Unity ScriptableObject asset: on/off flags, a target
 * RuntimePlatform, an iPhone generation and DPI criterion with their check flags, and a list of
 * prefabs. Each value is kept in a private serialized field so Unity saves it with the asset, and
 * a public property exposes it; no logic runs here.
 */
using UnityEngine;

namespace BrireTix.Fluvio.Profiles
{
    public sealed class FluidPlatformProfile : ScriptableObject
    {
        [SerializeField]
        private bool m_EnableProfile = true;
        public bool enableProfile
        {
            get { return m_EnableProfile; }
            set { m_EnableProfile = value; }
        }

        [SerializeField]
        private bool m_AlwaysApplyProfile = false;
        public bool alwaysApplyProfile
        {
            get { return m_AlwaysApplyProfile; }
            set { m_AlwaysApplyProfile = value; }
        }

        [SerializeField]
        private RuntimePlatform m_Platform;
        public RuntimePlatform platform
        {
            get { return m_Platform; }
            set { m_Platform = value; }
        }

        [SerializeField]
        private bool m_CheckIphoneGeneration;
        public bool checkIphoneGeneration
        {
            get { return m_CheckIphoneGeneration; }
            set { m_CheckIphoneGeneration = value; }
        }

        [SerializeField]
        private iPhoneGeneration m_iPhoneGeneration;
        public iPhoneGeneration iPhoneGeneration
        {
            get { return m_iPhoneGeneration; }
            set { m_iPhoneGeneration = value; }
        }

        [SerializeField]
        private bool m_CheckDpi;
        public bool checkDpi
        {
            get { return m_CheckDpi; }
            set { m_CheckDpi = value; }
        }

        [SerializeField]
        private ResolutionComparison m_ResolutionComparison;
        public ResolutionComparison resolutionComparison
        {
            get { return m_ResolutionComparison; }
            set { m_ResolutionComparison = value; }
        }

        [SerializeField]
        private float m_Dpi;
        public float dpi
        {
            get { return m_Dpi; }
            set { m_Dpi = value; }
        }

        [SerializeField]
        private GameObject[] m_Prefabs;
        public GameObject[] prefabs
        {
            get { return m_Prefabs; }
            set { m_Prefabs = value; }
        }
    }
}
