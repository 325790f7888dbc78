/*
 * Keeps fluid particle positions in a uniform grid so that neighbour searches only look at nearby
 * cells. Each proxy ID is its position in three parallel lists: current positions, positions at
 * the last re-bucketing, and the grid cell each one sits in. Initialize sizes the grid, which is
 * centred on the fluid transform plus the broad-phase offset. AddProxy, MoveProxy and RemoveProxy
 * keep the grid cells matching those lists. Query reports candidate particle IDs to a callback.
 * Any change to the grid layout or proxy set raises the version counter.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using BrireTix.Fluvio.ObjectModel;
using BrireTix.FluvioInternal;

namespace BrireTix.Fluvio.BroadPhase
{
	/// <summary>
	/// Fluid index grid.
	/// </summary>
	internal sealed class FluidIndexGrid : IFluidBroadPhase
	{
		#region Member Variables
		
		public FluidBroadPhaseType broadPhaseType { get { return FluidBroadPhaseType.IndexGrid; } }
		
		private Fluid m_Fluid;
		private float m_TreeSize;
		
		private Vector3 m_GridOffset;
		private Vector3 m_Position;
		private float m_CellSize;
		private float m_CellSizeSq;
		
		/// <summary>
		/// Position at which each proxy was last placed in a cell. MoveProxy measures distance from
		/// this value, not from the previous frame.
		/// </summary>
		private List<Vector3> m_OldPositions;
		private List<Vector3> m_Proxies;
		/// <summary>
		/// Cell index returned by the grid for each proxy, kept parallel to m_Proxies. Removal has
		/// to pass this value back to the grid.
		/// </summary>
		private List<int> m_Indices;
		
		private List<int> m_QueryResults;

		// Cell data
		private IndexGrid<int> m_Grid;
		private static Material m_LineMaterial;
		#endregion
		
		#region IFluidBroadPhase implementation
		public FluidIndexGrid(Fluid fluid)
		{
			m_Proxies = new List<Vector3>();
			m_OldPositions = new List<Vector3>();
			m_Indices = new List<int>();
			
			// Query
			m_QueryResults = new List<int>();

			Initialize(fluid);	
		}
		

		public void Initialize(Fluid fluid)
		{
			m_Fluid = fluid;
			
			// Cell size and tree size
			float broadPhaseSize = Mathf.Max(0.00001f, m_Fluid.broadPhaseSize);
			// One cell per smoothing distance, so neighbours within that distance are found in
			// adjacent cells.
			float cellSize = m_Fluid.smoothingDistance;
			
			// Initialize grid index
			var gridSize = new Vector3(broadPhaseSize, broadPhaseSize, broadPhaseSize);
			bool doZYSwap = false;
			// For a 2D fluid the flattened axis is only one cell thick. For XZ the grid is also
			// told to swap Z and Y.
			switch (m_Fluid.dimensions)
			{
			case FluidAxes.XY:
				gridSize.z = cellSize;
				break;
			case FluidAxes.XZ:
				gridSize.y = cellSize;
				doZYSwap = true;
				break;
			case FluidAxes.YZ:
				gridSize.x = cellSize;
				break;
			}
			
			if (m_Grid != null)
			{
				// The grid is only rebuilt when position, offset, tree size or cell size has
				// changed. A rebuild re-adds every proxy, because cell indices from the old layout
				// are no longer valid.
				if (!(m_GridOffset == m_Fluid.broadPhaseOffset && m_Position == m_Fluid.cachedTransform.position && m_TreeSize == broadPhaseSize && m_CellSize == cellSize))
				{
					m_Position = m_Fluid.cachedTransform.position;
					m_GridOffset = m_Fluid.broadPhaseOffset;
				
					m_TreeSize = broadPhaseSize;
				
					m_CellSize = cellSize;
					m_CellSizeSq = cellSize*cellSize;
				
					// Moves the origin from the centre to the minimum corner. With position
					// (0,0,0), size 10 and no offset, the grid spans -5 to 5 on each axis.
					var p = m_Position - new Vector3(m_TreeSize*0.5F, m_TreeSize*0.5F, m_TreeSize*0.5F) + m_GridOffset;
					m_Grid.Initialize(p, 
									m_Fluid.smoothingDistance, 
									gridSize.x, 
									gridSize.y, 
									gridSize.z,
									m_Fluid.maxInteractions,
									doZYSwap);
				
					m_Grid.Clear();
					m_Indices.Clear();

					for (int i = 0; i < m_Proxies.Count; ++i)
					{
						var position = m_Proxies[i];
						m_Indices.Add(m_Grid.Add(i, ref position));
					}
										
					m_Version++;
				}
			}
			else
			{
				m_Position = m_Fluid.cachedTransform.position;
				m_GridOffset = m_Fluid.broadPhaseOffset;
				
				m_TreeSize = broadPhaseSize;
				
				m_CellSize = cellSize;
				m_CellSizeSq = cellSize*cellSize;
				
				var p = m_Position - new Vector3(m_TreeSize*0.5F, m_TreeSize*0.5F, m_TreeSize*0.5F) + m_GridOffset;
				m_Grid = new IndexGrid<int>(p, 
												m_Fluid.smoothingDistance, 
												gridSize.x, 
												gridSize.y, 
												gridSize.z,
												m_Fluid.maxInteractions,
							                    doZYSwap);
				m_Version++;
			}
		}
		
		public int AddProxy(ref Vector3 position)
		{
			m_Proxies.Add(position);
			m_OldPositions.Add(position);
			
			// The new proxy's ID is the index it was appended at.
			int pIndex = m_Proxies.Count - 1;
			m_Indices.Add(m_Grid.Add(pIndex, ref position));
			
			m_Version++;
			
			return pIndex;
		}
		
		public void RemoveProxy(int ID)
		{
			// RemoveAt shifts every later proxy down by one slot in these lists, so the grid takes
			// each of them again under its new ID.
			if (ID < m_Proxies.Count) m_Proxies.RemoveAt(ID);
			if (ID < m_Indices.Count)
			{
				m_Grid.Remove(ID, m_Indices[ID]);
				m_Indices.RemoveAt(ID);
				for (int i = ID; i < m_Indices.Count; ++i)
				{
					// The grid still holds this proxy under its old ID, which was i + 1 before the
					// shift.
					m_Grid.Remove(i + 1, m_Indices[i]);
					var position = m_Proxies[i];
					m_Indices[i] = m_Grid.Add(i, ref position);
				}
			}
			if (ID < m_OldPositions.Count)
			{
				m_OldPositions.RemoveAt(ID);
			}

			m_Version++;
		}
		
		public void MoveProxy(int ID, ref Vector3 position)
		{
			if (ID >= m_OldPositions.Count) return;
			
			var oldPosition = m_OldPositions[ID];
			m_Proxies[ID] = position;
			
			// The proxy is re-bucketed only after it moves more than one cell size from
			// m_OldPositions. With a cell size of 0.5, the squared threshold is 0.25. A move of
			// 0.4 gives 0.16, so the proxy keeps its cell and its old position.
			if ((position - oldPosition).sqrMagnitude > m_CellSizeSq)
			{
				var newIndex = m_Grid.GetIndex(ref position);
				// The version only rises when the proxy actually changes cell.
				if (newIndex != m_Indices[ID])
				{
					m_Grid.Remove(ID, m_Indices[ID]);
					m_Indices[ID] = m_Grid.Add(ID, ref position);
			
					m_Version++;
				}
				
				m_OldPositions[ID] = position;
			}
		}
		
		public void Rebalance()
		{
		}
		
		public void SetCapacity(int count)
		{
			// Trim arrays
			if (m_Proxies.Count > count)
			{
				// Entries are removed from the end first. Setting Capacity below Count would
				// throw.
				for (int i = (m_Proxies.Count-1); i >= count; --i)
				{
					m_Proxies.RemoveAt(i);
				}
			}
			m_Proxies.Capacity = count;
			
			if (m_OldPositions.Count > count)
			{
				for (int i = (m_OldPositions.Count-1); i >= count; --i)
				{
					m_OldPositions.RemoveAt(i);
				}
			}
			m_OldPositions.Capacity = count;
			
			if (m_Indices.Count > count)
			{
				for (int i = (m_Indices.Count-1); i >= count; --i)
				{
					m_Indices.RemoveAt(i);
				}
			}
			m_Indices.Capacity = count;
			
			if (m_QueryResults.Count > count)
			{
				for (int i = (m_QueryResults.Count-1); i >= count; --i)
				{
					m_QueryResults.RemoveAt(i);
				}
			}
			m_QueryResults.Capacity = count;
		}
		
		public void Query(IFluidTreeQueryCallback callback, ref Vector3 position, float radius)
		{
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}
			
			m_QueryResults.Clear();
			// The grid fills the list with IDs from cells around the position. The radius argument
			// is not used for filtering.
			m_Grid.Query(ref position, m_QueryResults);
			
			for (int i = 0; i < m_QueryResults.Count; ++i)
			{
				// IDs at or above the particle count are skipped. When the callback returns false,
				// the query stops at once.
				if (m_QueryResults[i] < m_Fluid._particles.Count)
				{
					// Callback
					if (!callback.FluidTreeQueryCallback(m_QueryResults[i])) return;
				}
			}
		}
		
		public bool isDirty { get { return false; } }
		
		/// <summary>
		/// Goes up on every add, removal, cell change, grid rebuild and reset, so a caller can
		/// compare two values to detect a change.
		/// </summary>
		public long version { get { return m_Version; } }
		
		public void SetDirty()
		{
		}
		
		#endregion
		
		#region Debug

		private long m_Version = 0;
		
		public int DrawDebug(Camera camera)
		{
			var planes = GeometryUtility.CalculateFrustumPlanes(camera);
			return m_Grid.DrawDebug(planes, GetLineMaterial(), Color.white, m_Fluid.dimensions, m_Fluid.cachedTransform.position);
		}
		
		static Material GetLineMaterial()
		{
			// A single material is created lazily and shared by every instance through the static
			// field. It is hidden and never saved.
			if (!m_LineMaterial)
			{
				m_LineMaterial = new Material("Shader \"Lines/Colored Blended\" {SubShader { Pass {     Blend SrcAlpha OneMinusSrcAlpha     ZWrite Off Cull Off Fog { Mode Off }     BindChannels {      Bind \"vertex\", vertex Bind \"color\", color }} } }");
				m_LineMaterial.hideFlags = HideFlags.HideAndDontSave;
				m_LineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_LineMaterial;
		}
		
		public void Dispose()
		{
			// This destroys the shared static material. GetLineMaterial will create a new one on
			// its next call.
			if (m_LineMaterial) UnityEngine.Object.DestroyImmediate(m_LineMaterial);
		}
		#endregion
		
		#region Reset
		
		private ResetDelegate OnResetObject_INTERNAL;
		
		public event ResetDelegate OnResetObject
		{
			add
			{
				OnResetObject_INTERNAL += value;
			}
			remove
			{
				OnResetObject_INTERNAL -= value;
			}
		}
		
		public void ResetObject()
		{
			m_Version++;
		}
		#endregion
	}
}
