/*
 * Builds a table of sample points that cover a mesh. The attractor keeps this table in the
 * inherited _pointTable and draws it as cubes when the object is selected. ResetPointTable runs
 * the pass only when a shared mesh is set. CreatePointTable moves the object to the origin with no
 * parent and unit scale, adds a temporary trigger MeshCollider, and steps a grid through the mesh
 * bounds, raycasting each cell against that collider. Every exit from the pass goes through
 * FinishCalc, which stores the points, removes the collider and puts the transform back.
 */
using System.Collections.Generic;
using UnityEngine;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.Attractors
{
    [AddComponentMenu("Fluvio/Attractors/Voxel Attractor")]
    [FluvioDocumentationName("BrireTix.Fluvio.Attractors.FluidVoxelAttractor")]
    [RequireComponent(typeof(MeshFilter))]
    public sealed class FluidVoxelAttractor : FluidAttractor
    {
        [HideInInspector]
        [SerializeField]
        private MeshFilter m_MeshFilter = null;
        /// <summary>
        /// Grid spacing of the voxel pass, and the edge length of each gizmo cube.
        /// </summary>
        [SerializeField]
        private float m_VoxelSize = 0.05f;
        /// <summary>
        /// True keeps only cells near the mesh surface; false fills the space between surface
        /// crossings.
        /// </summary>
        [SerializeField]
        private bool m_VoxelShell = true;
        /// <summary>
        /// Caps how many grid cells one pass tests; reaching it ends the pass with the points found
        /// so far.
        /// </summary>
        [SerializeField]
        private int m_MaxIterations = 10000;

        /// <summary>
        /// Transform state saved at the start of a voxel pass and restored by FinishCalc.
        /// </summary>
        private Vector3 m_OldPosition;
        private Vector3 m_OldScale;
        private Quaternion m_OldRotation;
        private Transform m_OldParent;

        private void CreatePointTable()
        {
            m_OldPosition = cachedTransform.position;
            m_OldRotation = cachedTransform.rotation;
            m_OldScale = cachedTransform.localScale;
            m_OldParent = cachedTransform.parent;

            // With the transform at identity, world space equals mesh space, so the raycasts and
            // the stored points are in the mesh's local coordinates, which the gizmo matrix
            // expects.
            cachedTransform.parent = null;
            cachedTransform.position = Vector3.zero;
            cachedTransform.rotation = Quaternion.identity;
            cachedTransform.localScale = Vector3.one;

            var pointList = new List<Vector3>();

            var meshCollider = gameObject.AddComponent<MeshCollider>();
            meshCollider.isTrigger = true;
            meshCollider.sharedMesh = sharedMesh;
            var mesh = meshCollider.sharedMesh;
            // The grid bounds read below come from this recalculation.
            mesh.RecalculateBounds();

            // Do a voxellising pass
            int maskLayer = 1 << gameObject.layer;
            // The grid starts one voxel beyond the bounds minimum on every axis; bounds (0,0,0) to
            // (1,1,1) with voxel 0.5 give a corner of (-0.5,-0.5,-0.5).
            Vector3 curCorner = mesh.bounds.min - cachedTransform.right * m_VoxelSize - cachedTransform.up * m_VoxelSize - cachedTransform.forward * m_VoxelSize;
            Vector3 curPos = curCorner;
            Vector3 curCornerPos = curPos;
            float curCount = 0f;

            int totalIterationCount = 0;

            // The loop variables only count steps, and the sampled position comes from curCorner
            // and curCount. In the example z runs -0.5, 0, 0.5 and 1.0, so there are four slices,
            // and because the corner is advanced first they lie at z = 0, 0.5, 1.0 and 1.5.
            for (float z = curPos.z; z < mesh.bounds.max.z + m_VoxelSize; z += m_VoxelSize)
            {
                curCorner += cachedTransform.forward * m_VoxelSize;
                curPos = curCorner;
                curCornerPos = curPos;
                bool add = false;

                for (float x = curPos.x; x < mesh.bounds.max.x + m_VoxelSize; x += m_VoxelSize)
                {
                    // curCount numbers the columns within a slice and is reset after each slice;
                    // in the example the columns sit at x = -0.5, 0, 0.5 and 1.0.
                    curPos = curCorner + cachedTransform.right * (m_VoxelSize * curCount);
                    curCornerPos = curPos;
                    // add is cleared only once per column, so in fill mode its state carries from
                    // one y step to the next.
                    add = false;

                    for (float y = curPos.y; y < mesh.bounds.max.y + m_VoxelSize; y += m_VoxelSize)
                    {
                        totalIterationCount++;

                        // Either cap ends the pass early through FinishCalc and keeps the points
                        // gathered so far; maxParticles is the inherited limit. With a cap of
                        // 10000, the 10000th cell returns before it is tested.
                        if (totalIterationCount >= m_MaxIterations || pointList.Count >= maxParticles)
                        {
                            FinishCalc(pointList, meshCollider, m_OldParent, m_OldPosition, m_OldRotation, m_OldScale);
                            return;
                        }

                        // In shell mode a point is kept only when a surface lies within one voxel
                        // above or below it, so only points near the mesh surface are collected.
                        // Only hits on the temporary collider count, not other colliders there.
                        if (m_VoxelShell)
                        {
                            // The up and down casts cover the same one-voxel segment from opposite
                            // ends, because mesh collider raycasts by default hit only faces met
                            // from the front.
                            if (System.Array.Exists(Physics.RaycastAll(curPos, cachedTransform.up, m_VoxelSize, maskLayer), h => h.collider == meshCollider))
                            {
                                add = true;
                            }
                            else if (System.Array.Exists(Physics.RaycastAll(curPos + cachedTransform.up.normalized * m_VoxelSize, -cachedTransform.up, m_VoxelSize, maskLayer), h => h.collider == meshCollider))
                            {
                                add = true;
                            }
                            else
                            {
                                add = false;
                            }
                        }
                        else
                        {
                            RaycastHit[] upHits = Physics.RaycastAll(curPos, cachedTransform.up, m_VoxelSize, maskLayer);

                            for (int i = 0; i < upHits.Length; i++)
                            {
                                // Each hit on the collider flips add, so points between an entry
                                // and an exit are kept and the volume is filled column by column.
                                if (upHits[i].collider == meshCollider) add = !add;
                            }

                            RaycastHit[] downHits = Physics.RaycastAll(curPos + cachedTransform.up.normalized * m_VoxelSize, -cachedTransform.up, m_VoxelSize, maskLayer);

                            for (int i = 0; i < downHits.Length; i++)
                            {
                                if (downHits[i].collider == meshCollider) add = !add;
                            }
                        }

                        // The position advances before it is stored, so each point is the top end
                        // of the segment just tested; in the example the y values are 0, 0.5, 1.0
                        // and 1.5.
                        curPos += cachedTransform.up * m_VoxelSize;

                        if (add)
                        {
                            pointList.Add(curPos);
                        }
                    }

                    curCount++;
                }

                curCount = 0f;
            }

            FinishCalc(pointList, meshCollider, m_OldParent, m_OldPosition, m_OldRotation, m_OldScale);
        }

        /// <summary>
        /// An empty or null list leaves no table, so _pointTable is either null or non-empty.
        /// </summary>
        private void FinishCalc(List<Vector3> pointList, MeshCollider meshCollider, Transform oldParent, Vector3 oldPosition, Quaternion oldRotation, Vector3 oldScale)
        {
            if (pointList != null)
            {
                if (pointList.Count > 0)
                {
                    _pointTable = pointList.ToArray();
                }
                else
                {
                    _pointTable = null;
                }
            }
            else
            {
                _pointTable = null;
            }

            DestroyImmediate(meshCollider);

            // The parent is restored first, so localScale applies relative to it and the world
            // position and rotation are set against the restored hierarchy.
            cachedTransform.parent = oldParent;
            cachedTransform.position = oldPosition;
            cachedTransform.rotation = oldRotation;
            cachedTransform.localScale = oldScale;
        }

        /// <summary>
        /// Unity calls this when the component is added or reset, and the mesh accessors call it
        /// when the filter reference is missing. It adds a MeshFilter only if the object has none.
        /// </summary>
        private void Reset()
        {
            m_MeshFilter = GetComponent<MeshFilter>();

            if (!m_MeshFilter)
                m_MeshFilter = gameObject.AddComponent<MeshFilter>();
        }

        private void OnDrawGizmosSelected()
        {
            if (_pointTable == null)
                return;

            Gizmos.color = new Color(0, 1, 1, 0.5f);
            // The points are in mesh space, so drawing through localToWorldMatrix places the cubes
            // on the object where it is now.
            Gizmos.matrix = cachedTransform.localToWorldMatrix;

            for (int i = 0; i < _pointTable.Length; i++)
            {
                Gizmos.DrawCube(_pointTable[i], Vector3.one * m_VoxelSize);
            }
        }

        /// <summary>
        /// Resets the internal point table of any particles that are attracted to this instance.
        /// </summary>
        public override void ResetPointTable()
        {
            // Without a mesh, only an error is logged and the existing table stays as it was.
            if (!sharedMesh)
            {
                Debug.LogError("FluidVoxelAttractor : No mesh specified");
            }
            else
                CreatePointTable();
        }

        /// <summary>
        /// The mesh used by the voxel generator.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (!m_MeshFilter)
                    Reset();

                // MeshFilter.mesh gives the filter its own mesh instance, whereas sharedMesh below
                // returns the asset that the voxel pass uses.
                return m_MeshFilter.mesh;
            }

            set
            {
                if (!m_MeshFilter)
                    Reset();

                m_MeshFilter.mesh = value;
            }
        }

        /// <summary>
        /// The shared mesh used by the voxel generator.
        /// </summary>
        public Mesh sharedMesh
        {
            get
            {
                if (!m_MeshFilter)
                    Reset();

                return m_MeshFilter.sharedMesh;
            }

            set
            {
                if (!m_MeshFilter)
                    Reset();

                m_MeshFilter.sharedMesh = value;
            }
        }

        /// <summary>
        /// The scale of the voxels used by the voxel generator.
        /// </summary>
        public float voxelSize
        {
            get
            {
                return m_VoxelSize;
            }

            set
            {
                m_VoxelSize = value;
            }
        }

        /// <summary>
        /// The maximum amount of iterations used by the voxel generator; To prevent unnessisary hanging.
        /// </summary>
        public int maxIterations
        {
            get
            {
                return m_MaxIterations;
            }

            set
            {
                m_MaxIterations = value;
            }
        }

        /// <summary>
        /// Whether or not only the outside of the mesh is generated when generating a voxel table.
        /// </summary>
        public bool voxelShell
        {
            get
            {
                return m_VoxelShell;
            }

            set
            {
                m_VoxelShell = value;
            }
        }

        /// <summary>
        /// The amount of voxels defined for this instance.
        /// </summary>
        /// <returns>0 if there is no pointTable.</returns>
        public int GetVoxelCount()
        {
            // With no shared mesh this reports 0, even if an earlier table is still held.
            if (!sharedMesh)
                return 0;

            if (_pointTable == null)
                return 0;

            return _pointTable.Length;
        }
    }
}
