/*
 * Builds a k-d tree over a point array by recursively partitioning an index array around a
 * median-of-three pivot; each node holds one point and splits on axis depth % dimensions.
 * Regenerate reuses the existing nodes and index array, marking children that are no longer needed
 * as disabled instead of dropping them, so a tree can be rebuilt each step without new
 * allocations. Nearest-neighbour queries descend the near side first and visit the far side only
 * if its bounding HyperRect can still contain a closer point. Candidates are kept in a
 * NeighborList whose root is the worst distance kept.
 */
using BrireTix.Fluvio.ObjectModel;
using UnityEngine;

namespace BrireTix.Fluvio.BroadPhase
{
    sealed class KdTree
    {
        /// <summary>
        /// Children: [0] covers points whose axis coordinate is at most the pivot's, [1] those
        /// strictly greater, as FindPivotIndex partitions them.
        /// </summary>
        public FixedArray2<KdTree> lr;
        public Vector3 pivot;
        /// <summary>
        /// Index into the caller's points array, not into the index array, so query results map
        /// straight back to the source points.
        /// </summary>
        public int pivotIndex;
        public int axis;

        /// <summary>
        /// False marks a node kept from an earlier build that is not part of the current tree;
        /// queries, drawing and rebuilds skip or revive it.
        /// </summary>
        private bool enabled = true;
        private int numDims = 3;

        /// <summary>
        /// Set only on the root, so Rebalance can rebuild from the same array after its positions
        /// change.
        /// </summary>
        private Vector3[] rootPoints;
        private int[] rootIndices;

        /// <summary>
        /// Reused by every FindNearest call on this node so repeated queries allocate no new heap.
        /// </summary>
        private NeighborList rootNeighborList;
        public KdTree(int dimensions)
        {
            numDims = dimensions;
        }

        /// <summary>
        /// Needs at least one point: an empty array gives enIndex -1, and FindSplitPoint then reads
        /// inds[0] of an empty array.
        /// </summary>
        public static KdTree MakeFromPoints(int dimensions, Vector3[] points)
        {
            int[] inds = Iota(points.Length);
            return MakeFromPointsInner(0, 0, points.Length - 1, points, inds, dimensions, null);
        }

        public static KdTree Regenerate(KdTree root, int dimensions, Vector3[] points)
        {
            // Reallocates only when the point count changed; otherwise resets the existing array
            // to 0..n-1 in place.
            if (root.rootIndices.Length != points.Length)
                root.rootIndices = Iota(points.Length);
            else
                Iota(root.rootIndices);
            return MakeFromPointsInner(0, 0, points.Length - 1, points, root.rootIndices, dimensions, root);
        }

        public static void Rebalance(KdTree root)
        {
            KdTree.Regenerate(root, root.numDims, root.rootPoints);
        }

        private static KdTree MakeFromPointsInner(int depth, int stIndex, int enIndex, Vector3[] points, int[] inds, int dimensions, KdTree tree)
        {
            // Reusing the passed node keeps its children, which are either rebuilt below or
            // disabled.
            KdTree root = tree ?? new KdTree(dimensions);
            root.enabled = true;
            
            // Only the root records the arrays; recursive calls pass depth > 0 and leave their own
            // fields untouched.
            if(depth == 0 && root.rootPoints != points)
            {
                root.rootPoints = points;
                root.rootIndices = inds;
            }

            root.axis = depth % root.numDims;
            int pivotIndex = FindPivotIndex(points, inds, stIndex, enIndex, root.axis);
            // pivotIndex here is a position in inds; the node stores the point index found there.
            root.pivotIndex = inds[pivotIndex];
            root.pivot = points[root.pivotIndex];

            int lower = pivotIndex - 1;
            if (lower >= stIndex)
            {
                root.lr[0] = MakeFromPointsInner(depth + 1, stIndex, lower, points, inds, dimensions, root.lr[0]);
            }
            else if (root.lr[0] != null)
            {
                // The old child stays attached but disabled, so a later rebuild with more points
                // can reuse it.
                root.lr[0].enabled = false;
            }


            int upper = pivotIndex + 1;
            if (upper <= enIndex)
            {
                root.lr[1] = MakeFromPointsInner(depth + 1, upper, enIndex, points, inds, dimensions, root.lr[1]);
            }
            else if (root.lr[1] != null)
            {
                root.lr[1].enabled = false;
            }

            return root;
        }

        private static void SwapElements(int[] arr, int a, int b)
        {
            int tmp = arr[a];
            arr[a] = arr[b];
            arr[b] = tmp;
        }

        /// <summary>
        /// Returns the position whose value on the axis is the median of the first, middle and last
        /// entries; for a = 5, b = 1, c = 3 the a &gt; b branch falls through both tests and
        /// returns half.
        /// </summary>
        static int FindSplitPoint(Vector3[] points, int[] inds, int stIndex, int enIndex, int axis)
        {
            float a = points[inds[stIndex]][axis];
            float b = points[inds[enIndex]][axis];
            int half = (stIndex + enIndex) / 2;
            float c = points[inds[half]][axis];

            if (a > b)
            {
                if (c > a)
                    return stIndex;

                if (b > c)
                    return enIndex;

                return half;
            }

            if (a > c)
                return stIndex;

            if (c > b)
                return enIndex;

            return half;
        }

        private static int FindPivotIndex(Vector3[] points, int[] inds, int stIndex, int enIndex, int axis)
        {
            int splitPointIndex = FindSplitPoint(points, inds, stIndex, enIndex, axis);

            var pivotPoint = points[inds[splitPointIndex]];
            // The pivot is parked at stIndex and carried rightward as the loop grows the lower
            // part.
            SwapElements(inds, stIndex, splitPointIndex);

            int i = stIndex + 1;
            int j = enIndex;

            while(i <= j)
            {
                Vector3 val = points[inds[i]];
                // Larger values go to the tail at j and the slot is re-examined; smaller or equal
                // ones swap with the pivot at i - 1, so the pivot always sits just before i.
                if (val[axis] > pivotPoint[axis])
                {
                    SwapElements(inds, i, j);
                    j--;
                }
                else
                {
                    SwapElements(inds, i - 1, i);
                    i++;
                }
            }

            // When i passes j, entries before i - 1 are at most the pivot, those after are
            // greater, and the pivot sits at i - 1.
            return i - 1;
        }

        private static void Iota(int[] arr)
        {
            for(int i = 0; i < arr.Length; i++)
                arr[i] = i;
        }

        private static int[] Iota(int num)
        {
            int[] arr = new int[num];
            Iota(arr);
            return arr;
        }

        public int FindNearest(Vector3 position)
        {
            return FindNearest(position, float.MaxValue);
        }

        /// <summary>
        /// Single nearest neighbour within maxSqrDistance, or -1 when no point lies inside it.
        /// </summary>
        public int FindNearest(Vector3 position, float maxSqrDistance)
        {
            // Capacity 1 makes the heap hold only the best candidate, so K_NN replaces it whenever
            // a nearer point appears.
            if (rootNeighborList == null)
                rootNeighborList = new NeighborList(1);
            else
            {
                rootNeighborList.Clear();
                rootNeighborList.Capacity = 1;
            }

            this.K_NN(position, HyperRect.Infinite, maxSqrDistance, 0, rootNeighborList);

            // -1 when no point lies strictly inside maxSqrDistance, since K_NN only inserts on
            // sqrDist < maxSqrDist.
            return rootNeighborList.Count > 0 ? rootNeighborList.RemoveRoot().pivotIndex : -1;
        }


        public int[] FindNearest(Vector3 position, int maxAmount)
        {
            return FindNearest(position, maxAmount, float.MaxValue);
        }

        public int[] FindNearest(Vector3 position, int maxAmount, float maxSqrDistance)
        {
            int[] retArr = new int[maxAmount];
            FindNearest(position, retArr, maxAmount, maxSqrDistance);
            
            return retArr;
        }

        /// <summary>
        /// Fills result with up to len nearest point indices and pads with -1 when fewer are found.
        /// The heap keeps the farthest at the root, so results are filled from the back, nearest first.
        /// </summary>
        public void FindNearest(Vector3 position, int[] result, int len, float maxSqrDistance)
        {
            if (rootNeighborList == null)
                rootNeighborList = new NeighborList(len);
            else
            {
                // Clear must come first: List.Capacity throws if set below the current count.
                rootNeighborList.Clear();
                rootNeighborList.Capacity = len;
            }

            K_NN(position, HyperRect.Infinite, maxSqrDistance, 0, rootNeighborList);

            int found = rootNeighborList.Count;
            // Example: len 4 with 2 found gives result[3] = result[2] = -1, then result[1] = the
            // farther and result[0] = the nearer hit.
            for (int i = len - 1; i >= 0; i--)
                if (i < found)
                    result[i] = rootNeighborList.RemoveRoot().pivotIndex;
                else
                    result[i] = -1;
        }


        /// <summary>
        /// level must equal the node's depth so axis matches the one used at build time; public
        /// callers start at the root with 0.
        /// </summary>
        public void K_NN(Vector3 position, HyperRect hr, float maxSqrDist, int level, NeighborList neighbors)
        {
            int axis = level % numDims;
            float sqrDist = (pivot - position).sqrMagnitude;

            // Each child's region is the parent's rect cut at the pivot plane: the left child
            // keeps max = pivot, the right child keeps min = pivot.
            HyperRect nearHr = hr, farHr = hr;
            nearHr.max[axis] = pivot[axis];
            farHr.min[axis] = pivot[axis];

            bool lowerOrLeft = position[axis] < pivot[axis];

            KdTree nearTree, farTree;
            HyperRect nearHr2, farHr2;

            if (lowerOrLeft)
            {
                nearTree = lr[0];
                nearHr2 = nearHr;
                farTree = lr[1];
                farHr2 = farHr;
            }
            else
            {
                nearTree = lr[1];
                nearHr2 = farHr;
                farTree = lr[0];
                farHr2 = nearHr;
            }

            if (nearTree != null && nearTree.enabled)
                nearTree.K_NN(position, nearHr2, maxSqrDist, level + 1, neighbors);

            float newSqrDist;

            if (!neighbors.MaxCapacity)
            {
                newSqrDist = float.MaxValue;
            }
            else
            {
                newSqrDist = neighbors.MaxPriority();
            }

            // Once the list is full, its worst entry becomes the search radius, shrinking the
            // region the far side must reach.
            maxSqrDist = Mathf.Min(maxSqrDist, newSqrDist);

            // Closest clamps the query into the far rect; if even that point is out of range,
            // nothing on the far side can qualify.
            Vector3 closestPointFarHr = farHr2.Closest(position);

            if (Vector3.Distance(closestPointFarHr, position) < Mathf.Sqrt(maxSqrDist))
            {
                // maxSqrDist is both the caller's limit and, once the list is full, its farthest
                // entry; a full list gives that entry up for this nearer node.
                if (sqrDist < maxSqrDist)
                {
                    newSqrDist = sqrDist;
                    if (neighbors.MaxCapacity)
                        neighbors.RemoveRoot();
                    neighbors.Insert(newSqrDist, this);
                    if (neighbors.MaxCapacity)
                        maxSqrDist = Mathf.Min(maxSqrDist, neighbors.MaxPriority());
                }

                if (farTree != null && farTree.enabled)
                    farTree.K_NN(position, farHr2, maxSqrDist, level + 1, neighbors);

                float oldMaxSqrDist = neighbors.MaxPriority();

                if (oldMaxSqrDist < newSqrDist)
                {
                    newSqrDist = oldMaxSqrDist;
                }
            }
            else if (sqrDist < maxSqrDist)
            {
                newSqrDist = sqrDist;
            }
        }

        /// <summary>
        /// GL calls need an active material pass, so SetPass precedes Begin; returns how many nodes
        /// passed the frustum test.
        /// </summary>
        public int DrawDebug(Plane[] frustrum, Material material, Color color, Vector3 center, float distance)
        {
            material.SetPass(0);

            GL.Color(color);
            GL.Begin(GL.LINES);

            int debugged = Draw(frustrum, center, distance);

            GL.End();

            return debugged;
        }

        private int Draw(Plane[] frustum, Vector3 center, float distance)
        {
            int count = 0;

            // Each node is drawn as a flat square of side distance around center, lying in its
            // splitting plane at the pivot's coordinate.
            Vector3 slabCenter = center;
            Vector3 slabSize = Vector3.zero;
            switch (axis)
            {
                case 0:
                    slabCenter.x = pivot.x;
                    slabSize.y = distance;
                    slabSize.z = distance;
                    break;
                case 1:
                    slabCenter.y = pivot.y;
                    slabSize.x = distance;
                    slabSize.z = distance;
                    break;
                case 2:
                    slabCenter.z = pivot.z;
                    slabSize.x = distance;
                    slabSize.y = distance;
                    break;
            }

            Bounds tb = new Bounds(slabCenter, slabSize);

            bool frustumTest = GeometryUtility.TestPlanesAABB(frustum, tb);

            FixedArray8<Vector3> points = new FixedArray8<Vector3>();
            // Points 0 to 3 are the corners at max.y and 4 to 7 those at min.y, in matching order
            // so i and i + 4 are vertically aligned.
            points[0] = tb.max;
            points[1] = new Vector3(tb.min.x, tb.max.y, tb.max.z);
            points[2] = new Vector3(tb.min.x, tb.max.y, tb.min.z);
            points[3] = new Vector3(tb.max.x, tb.max.y, tb.min.z);
            points[4] = new Vector3(tb.max.x, tb.min.y, tb.max.z);
            points[5] = new Vector3(tb.min.x, tb.min.y, tb.max.z);
            points[6] = tb.min;
            points[7] = new Vector3(tb.max.x, tb.min.y, tb.min.z);

            int j;

            if (frustumTest)
            {
                // Each pass emits three vertex pairs for GL.LINES: a top edge, the vertical edge
                // below it and the matching bottom edge, twelve edges in total.
                for (int i = 0; i < 4; i++)
                {
                    GL.Vertex3(points[i].x, points[i].y, points[i].z);
                    j = (i + 1) % 4;
                    GL.Vertex3(points[j].x, points[j].y, points[j].z);
                    j = i + 4;
                    GL.Vertex3(points[i].x, points[i].y, points[i].z);
                    GL.Vertex3(points[j].x, points[j].y, points[j].z);
                    GL.Vertex3(points[j].x, points[j].y, points[j].z);
                    j = 4 + (i + 1) % 4;
                    GL.Vertex3(points[j].x, points[j].y, points[j].z);
                }

                count++;

                // Children are only visited when their parent passed the test, so a culled node
                // hides its whole subtree.
                foreach (KdTree t in lr)
                    if (t != null && t.enabled)
                        count += t.Draw(frustum, center, distance);
            }

            return count;
        }

        public string Dump(int level)
        {
            // PadLeft uses the level as the total width, so each child level is indented two
            // columns further than its parent.
            string str = pivotIndex.ToString().PadLeft(level) + "\n";

            if (lr[0] != null)
            {
                str += lr[0].Dump(level+2);
            }

            if (lr[1] != null)
            {
                str += lr[1].Dump(level+2);
            }

            return str;
        }
    }

    public struct HyperRect
    {
        public Vector3 min, max;

        static HyperRect infinite =
            new HyperRect(
                          new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity),
                          new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity)
                         );

        public HyperRect(Vector3 min, Vector3 max)
        {
            this.min = min;
            this.max = max;
        }

        public static HyperRect Infinite => infinite;

        /// <summary>
        /// Clamps each coordinate into [min, max]; for min (0,0,0), max (1,1,1) and point (2, 0.5,
        /// -1) the result is (1, 0.5, 0), and an infinite rect returns the point itself.
        /// </summary>
        public Vector3 Closest(Vector3 point)
        {
            Vector3 computed = Vector3.zero;

            for (int i = 0; i < 3; i++)
            {
                if (point[i] <= min[i])
                {
                    computed[i] = min[i];
                    continue;
                }

                if (point[i] >= max[i])
                {
                    computed[i] = max[i];
                    continue;
                }

                computed[i] = point[i];
            }

            return computed;
        }

    }
}
