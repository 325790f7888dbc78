using System;
using System.Collections;
using System.Collections.Generic;

namespace BrireTix.Fluvio.BroadPhase
{
    /// <summary>
    /// Array-backed binary heap ordered so the largest key sits at index 0; keys and items are
    /// kept in parallel lists. The optional hash set only supports Contains.
    /// </summary>
    class BinaryHeap<TKey, TValue> : IEnumerable<TValue> where TKey : IComparable<TKey>
    {
        List<TKey> mKeys;
        List<TValue> mItems;
        HashSet<TValue> mHash;
        bool mUseHashSet;

        public int Capacity
        {
            get { return mKeys.Capacity; }
            // Shrinking below Count makes List.Capacity throw, so capacity can only be lowered
            // after clearing.
            set
            {
                if (mKeys.Capacity != value)
                {
                    mKeys.Capacity = value;
                    mItems.Capacity = value;
                }
            }
        }

        public BinaryHeap(int capacity)
        {
            mKeys = new List<TKey>(capacity);
            mItems = new List<TValue>(capacity);

        }

        public BinaryHeap(bool useHashSet)
            : this(1, useHashSet)
        {

        }

        public BinaryHeap(IEqualityComparer<TValue> comparer)
            : this(1, comparer)
        {

        }

        public BinaryHeap(int capacity, bool useHashSet)
            : this(capacity)
        {
            this.mUseHashSet = useHashSet;
            if (mUseHashSet)
            {
                this.mHash = new HashSet<TValue>();
            }
        }

        public BinaryHeap(int capacity, IEqualityComparer<TValue> comparer)
            : this(capacity)
        {
            this.mUseHashSet = true;
            this.mHash = new HashSet<TValue>(comparer);
        }

        public int Count { get { return mItems.Count; } }

        public void Clear()
        {
            mKeys.Clear();
            mItems.Clear();

            if (mUseHashSet) mHash.Clear();
        }

        public void TrimExcess()
        {
            mKeys.TrimExcess();
            mItems.TrimExcess();

            if (mUseHashSet) mHash.TrimExcess();
        }

        /// <summary>
        /// Capacity acts as a hard limit rather than a growth hint: inserting into a full heap
        /// throws instead of growing.
        /// </summary>
        public void Insert(TKey key, TValue newItem)
        {
            if (this.Count == this.Capacity)
                throw new InvalidOperationException("BinaryHeap: Capacity is full");


            int i = this.Count;
            // add something to the end
            mKeys.Add(key);
            mItems.Add(newItem);

            if (mUseHashSet) mHash.Add(newItem);

            // Sift-up: smaller parents move down until the new key's slot is found; the parent of i
            // is (i-1)>>1, e.g. 5 -> 2.
            while (i > 0 && mKeys[(i - 1) >> 1].CompareTo(key) < 0)     
            {
                mKeys[i] = mKeys[(i - 1) >> 1];
                mItems[i] = mItems[(i - 1) >> 1];

                i = (i - 1) >> 1;
            }

            mKeys[i] = key;
            mItems[i] = newItem;
        }

        public TValue Peek()
        {
            if (mItems.Count == 0)
            {
                throw new InvalidOperationException("The heap is empty.");
            }
            return mItems[0];
        }

        /// <summary>
        /// Returns the root key, which is the largest key; the neighbour search reads it as the
        /// worst distance it holds.
        /// </summary>
        public TKey MaxPriority()
        {
            if (mKeys.Count == 0)
            {
                throw new InvalidOperationException("The heap is empty.");
            }
            return mKeys[0];
        }

        public TValue RemoveRoot()
        {
            if (mItems.Count == 0)
            {
                throw new InvalidOperationException("The heap is empty.");
            }

            // just remove, fill hole, and finally shuffle root down into it's
            // new place.

            TValue retVal = this.mItems[0];

            // hole starts out at root.
            var k = mKeys[mItems.Count - 1];
            var v = mItems[mItems.Count - 1];

            // now remove the last item from the end of the array
            mKeys.RemoveAt(mItems.Count - 1);
            mItems.RemoveAt(mItems.Count - 1);

            if (mUseHashSet) mHash.Remove(retVal);

            if (mItems.Count > 0)
            {
                int i = 0;
                // move holes down
                while (i < mItems.Count / 2)
                {
                    int child = (i << 1) + 1;
                    // Picks the larger of the two children; child+1 exists only when child <
                    // Count-1.
                    if (child < (mItems.Count - 1) && mKeys[child].CompareTo(mKeys[child + 1]) < 0)
                        child++;

                    if (mKeys[child].CompareTo(k) <= 0)
                        break;

                    mKeys[i] = mKeys[child];
                    mItems[i] = mItems[child];
                    i = child;
                }

                // now replace the hole with the item
                mKeys[i] = k;
                mItems[i] = v;
            }
            return retVal;
        }

        /// <summary>
        /// Throws unless the heap was built with a hash set. Duplicate items share one hash entry,
        /// so removing one makes Contains false for the rest.
        /// </summary>
        public bool Contains(TValue item)
        {
            if (!mUseHashSet) throw new InvalidOperationException("Cannot do a Contains() operation without a backing hash set!");

            return mHash.Contains(item);
        }

        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            foreach (var t in mItems)
                yield return t;
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<TValue>)this).GetEnumerator();
        }
    }

    /// <summary>
    /// Heap of candidate k-d tree nodes keyed by squared distance, used by KdTree.K_NN.
    /// </summary>
    sealed class NeighborList : BinaryHeap<float, KdTree> {
        public NeighborList(int capacity)
            : base(capacity)
        {

        }

        public bool MaxCapacity { get { return Count == Capacity; } }

        /// <summary>
        /// Returns positive infinity when empty so callers can compare without checking Count
        /// first.
        /// </summary>
        public new float MaxPriority()
        {
            return Count == 0 ? float.PositiveInfinity : base.MaxPriority();
        }
    }
}
