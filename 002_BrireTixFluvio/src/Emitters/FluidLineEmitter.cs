using UnityEngine;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Emitters
{
    /// <summary>
    /// An emitter that emits between two points at a given time rate.
    /// </summary>
    [AddComponentMenu("Fluvio/Emitters/Line Emitter")]
    [FluvioDocumentationName("BrireTix.Fluvio.Emitters.FluidLineEmitter")]
    public sealed class FluidLineEmitter : FluidEmitter
    {
        [SerializeField]
        private Vector3 m_Position = Vector3.left;

        [SerializeField]
        private Vector3 m_EndPosition = Vector3.right;

        [SerializeField]
        private Vector3 m_Force = Vector3.zero;

        [SerializeField]
        private bool m_Uniform = false;

        [SerializeField]
        private float m_Spacing = 0.1f;

        /// <summary>
        /// m_Count is the current step index along the line, and m_Diff is the step direction,
        /// either +1 or -1.
        /// </summary>
        private float m_Count;
        private int m_Diff;

        protected override Vector3 ChangeEmitPosition()
        {
            if (m_Uniform)
            {
                // Make sure the spacing is correct
                if (m_Spacing * m_Count >= 1.0f)
                    m_Diff = -1;
                else if (m_Spacing * m_Count <= 0)
                    m_Diff = 1;

                // Positions are computed in world space on each call, so moving the emitter moves
                // the line.
                var pos = Vector3.Lerp(worldPosition, worldEndPosition, m_Spacing * m_Count);

                m_Count += m_Diff;

                return pos;
            }
            else
                return Vector3.Lerp(worldPosition, worldEndPosition, UnityEngine.Random.Range(0f, 1f));
        }

        protected override Vector3 ChangeEmitForce()
        {
            // The force is rotated into world space, and TransformDirection ignores scale.
            return worldForce * forceMultiplier;
        }

        protected override Vector3 GetEmissionCenter()
        {
            return Vector3.Lerp(worldPosition, worldEndPosition, 0.5f);
        }

        /// <summary>
        /// The start position of the emission line, in local space.
        /// </summary>
        public Vector3 position
        {
            get
            {
                return m_Position;
            }

            set
            {
                m_Position = value;
            }
        }

        /// <summary>
        /// The end position of the emission line, in local space.
        /// </summary>
        public Vector3 endPosition
        {
            get
            {
                return m_EndPosition;
            }

            set
            {
                m_EndPosition = value;
            }
        }

        /// <summary>
        /// The force vector in local space of each emitted particle.
        /// </summary>
        public Vector3 force
        {
            get
            {
                return m_Force;
            }

            set
            {
                m_Force = value;
            }
        }

        /// <summary>
        /// The start position of the emission line, in world space.
        /// </summary>
        public Vector3 worldPosition
        {
            get
            {
                return transform.TransformPoint(m_Position);
            }

            set
            {
                m_Position = transform.InverseTransformPoint(value);
            }
        }

        /// <summary>
        /// The end position of the emission line, in world space.
        /// </summary>
        public Vector3 worldEndPosition
        {
            get
            {
                return cachedTransform.TransformPoint(m_EndPosition);
            }

            set
            {
                m_EndPosition = cachedTransform.InverseTransformPoint(value);
            }
        }

        /// <summary>
        /// The force vector in world space of each emitted particle.
        /// </summary>
        public Vector3 worldForce
        {
            get
            {
                return cachedTransform.TransformDirection(m_Force);
            }

            set
            {
                m_Force = cachedTransform.InverseTransformDirection(value);
            }
        }

        /// <summary>
        /// Toggles uniform emission.
        /// </summary>
        public bool uniform
        {
            get
            {
                return m_Uniform;
            }

            set
            {
                m_Uniform = value;
            }
        }

        /// <summary>
        /// The spacing of each emitted particle in a uniform emission point set.
        /// </summary>
        /// <value>The spacing.</value>
        public float spacing
        {
            get
            {
                return m_Spacing;
            }

            set
            {
                m_Spacing = value;
            }
        }
    }
}
