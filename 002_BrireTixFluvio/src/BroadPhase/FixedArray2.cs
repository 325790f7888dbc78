/*
 * Holds exactly two values of T in two fields of a struct, so no separate array is allocated. The
 * indexer maps 0 and 1 to those fields and throws ArgumentOutOfRangeException for any other index.
 * Both GetEnumerator forms share Enumerate, which reads index 0 and then index 1 through the
 * indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BrireTix.Fluvio.BroadPhase
{
    internal struct FixedArray2<T> : IEnumerable<T>
    {
        private T m_Item0;
        private T m_Item1;

        public T this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return m_Item0;
                    case 1:
                        return m_Item1;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            set
            {
                switch (index)
                {
                    case 0:
                        m_Item0 = value;
                        break;
                    case 1:
                        m_Item1 = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        /// <summary>
        /// An iterator in a struct works on a copy of the struct taken when it is called, so an
        /// enumeration already started does not see later writes to this value.
        /// </summary>
        private IEnumerable<T> Enumerate()
        {
            for (int i = 0; i < 2; ++i)
            {
                yield return this[i];
            }
        }
    }
}
