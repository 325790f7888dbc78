using System;
using UnityEngine;
using Random = UnityEngine.Random;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Attractors
{
    /// <summary>
    /// Provides a facility for simulating many fluids attracting to a line
    /// </summary>
    [FluvioDocumentationName("BrireTix.Fluvio.Attractors.FluidLineAttractor")]
    [AddComponentMenu("Fluvio/Attractors/Line Attractor")]
    public sealed class FluidLineAttractor : FluidAttractor
    {
        /// <summary>
        /// Fills one local-space target per slot along the segment from m_Position to
        /// m_EndPosition, either at random or by stepping along it.
        /// </summary>
        public override void ResetPointTable()
        {
            base.ResetPointTable();

            // Loop through the collection of points
            for (int i = 0; i < maxParticles; ++i)
            {
                if (!m_Uniform)
                {
                    // Pick a random spot between "m_Position" and "m_EndPosition"
                    _pointTable[i] = Vector3.Lerp(m_Position, m_EndPosition, Random.Range(0f, 1f));
                    continue;
                }

                // Metering the count away from the edges.
                if (m_Spacing * m_Count >= 1)
                    m_Diff = -1;
                else if (m_Spacing * m_Count <= 0)
                    m_Diff = 1;

                // Calculate some position between m_Position and m_EndPosition
                var pos = Vector3.Lerp(m_Position, m_EndPosition, m_Spacing * m_Count);

                // Mutate.
                m_Count += m_Diff;

                _pointTable[i] = pos;
            }
        }

        /// <summary>
        /// The start position of the attractor (local-space)
        /// </summary>
        public Vector3 position
        {
            get { return m_Position; }
            set
            {
                if (m_Position != value)
                {
                    m_Position = value;
                    ResetPointTable();
                }
            }
        }

        /// <summary>
        /// The "end" position of the attractor (local-space)
        /// </summary>
        public Vector3 endPosition
        {
            get { return m_EndPosition; }
            set
            {
                if (m_EndPosition != value)
                {
                    m_EndPosition = value;
                    ResetPointTable();
                }
            }
        }

        /// <summary>
        /// The start position of the attractor (world-space)
        /// </summary>
        public Vector3 worldPosition
        {
            // Unlike worldEndPosition this uses transform rather than cachedTransform; both
            // convert between local and world space.
            get { return transform.TransformPoint(position); }
            set { position = transform.InverseTransformPoint(value); }
        }

        /// <summary>
        /// The "end" position of the attractor (world-space)
        /// </summary>
        public Vector3 worldEndPosition
        {
            get { return cachedTransform.TransformPoint(endPosition); }
            set { endPosition = cachedTransform.InverseTransformPoint(value); }
        }

        /// <summary>
        /// Whether the line attractor should initiate a linear, imaginary 
        /// line between the start point and end point, dividing the two up into
        /// a grid evenly with the flooring function being the reciprocal of 
        /// <see cref="spacing"/>.
        /// </summary>
        public bool uniform
        {
            get { return m_Uniform; }
            set
            {
                if (m_Uniform != value)
                {
                    m_Uniform = value;
                    ResetPointTable();
                }
            }
        }

        /// <summary>
        /// The spacing between points on the imaginary grid as in <see cref="uniform"/>
        /// </summary>
        public float spacing
        {
            get { return m_Spacing; }
            set
            {
                if (m_Spacing != value)
                {
                    m_Spacing = value;
                    ResetPointTable();
                }
            }
        }

        [SerializeField]
        private Vector3 m_Position = Vector3.left;
        [SerializeField]
        private Vector3 m_EndPosition = Vector3.right;
        [SerializeField]
        private bool m_Uniform = false;
        [SerializeField]
        private float m_Spacing = .1f;
        private float m_Count;
        private int m_Diff;
    }
}
