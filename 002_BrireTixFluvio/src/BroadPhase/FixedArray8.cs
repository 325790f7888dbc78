/*
 * Gives eight values of one type an array-like indexer without allocating an array. Each index
 * maps through a switch to its own field, so the values sit inline in the struct and are copied
 * whole with it.
 */
using System;

namespace BrireTix.Fluvio.BroadPhase
{
    /// <summary>
    /// Eight values stored in fields rather than an array, like FixedArray2 (the eight corners of
    /// a box). Indices 0 to 7 are valid; any other index throws ArgumentOutOfRangeException.
    /// </summary>
    internal struct FixedArray8<T>
    {
        private T m_Item0;
        private T m_Item1;
        private T m_Item2;
        private T m_Item3;
        private T m_Item4;
        private T m_Item5;
        private T m_Item6;
        private T m_Item7;

        /// <summary>
        /// Both accessors map indices to fields the same way. Setting through a copy of the struct,
        /// such as one read out of a List, changes only that copy.
        /// </summary>
        public T this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m_Item0;
                    case 1: return m_Item1;
                    case 2: return m_Item2;
                    case 3: return m_Item3;
                    case 4: return m_Item4;
                    case 5: return m_Item5;
                    case 6: return m_Item6;
                    case 7: return m_Item7;
                    // Index -1 or 8 lands here, as an array's bounds check would reject them.
                    default: throw new ArgumentOutOfRangeException();
                }
            }

            set
            {
                switch (index)
                {
                    case 0: m_Item0 = value; break;
                    case 1: m_Item1 = value; break;
                    case 2: m_Item2 = value; break;
                    case 3: m_Item3 = value; break;
                    case 4: m_Item4 = value; break;
                    case 5: m_Item5 = value; break;
                    case 6: m_Item6 = value; break;
                    case 7: m_Item7 = value; break;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
