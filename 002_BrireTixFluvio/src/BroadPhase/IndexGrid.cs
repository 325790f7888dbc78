/*
 * Sorts objects into a uniform 3D grid of cells cellSpace wide, starting at offset, so that
 * neighbours are found by scanning only nearby cells. Initialize sizes a flat array of buckets
 * from the region's extents. Add places an object by its position and returns the flat index that
 * Remove needs later. Query gathers the contents of the 3×3×3 block of cells around a position,
 * and Clear empties buckets but keeps them allocated. Cell coordinates are bytes, so each axis
 * holds at most 255 cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrireTix.Fluvio.BroadPhase
{
	internal sealed class IndexGrid<T>
	{
		private List<T>[] m_Grid;
		private float m_CellSpace;
		private int m_BucketSize;
		private byte m_Width;
		private byte m_Height;
		private byte m_Depth;
		private bool m_UseHeightInArray;
		private Vector3 m_Offset;

		public IndexGrid(Vector3 offset, float cellSpace, float w, float h, float d, int bucketSize, bool useHeightInArray)
		{
			Initialize(offset, cellSpace, w, h, d, bucketSize, useHeightInArray);
		}


		public void Initialize(Vector3 offset, float cellSpace, float w, float h, float d, int bucketSize, bool useHeightInArray)
		{
			m_Offset = offset;
			m_CellSpace = cellSpace;
			m_BucketSize = bucketSize;
			// Max ensures there will be at least 1 bucket.
			m_Width = Max((byte)(w / cellSpace), 1);
			// Each count truncates: an extent of 1 with cellSpace 0.3 gives 3 cells, and positions
			// beyond 0.9 then clamp into the last cell.
			m_Height = Max((byte)(h / cellSpace), 1);
			m_Depth = Max((byte)(d / cellSpace), 1);
			// Chooses whether height or depth multiplies z in the flat index x + w * (y + dh * z).
			m_UseHeightInArray = useHeightInArray;

			// Size the overall array.
			var count = m_Width * m_Height * m_Depth;
			// Array.Resize keeps the buckets at indices that still fit, drops those past the new
			// count, and creates the array on the first call.
			Array.Resize(ref m_Grid, count);

			// Only resize the buckets.
			for (var i = 0; i < count; ++i)
			{
				// Only buckets that already exist are resized; missing ones are created in Add.
				// List capacity cannot be set below its Count, so buckets are expected to hold no
				// more than bucketSize at this point.
				if (m_Grid[i] != null) m_Grid[i].Capacity = m_BucketSize;
			}
		}


		/// <summary>
		/// Buckets stay allocated, so their capacity is reused on the next fill.
		/// </summary>
		public void Clear()
		{
			// Clear all buckets.
			var count = m_Grid.Length;
			for (var i = 0; i < count; ++i)
			{
				if (m_Grid[i] != null) m_Grid[i].Clear();
			}
		}


		/// <summary>
		/// The returned flat index is what Remove expects later.
		/// </summary>
		public int Add(T obj, ref Vector3 position)
		{
			// Find out in which bucket to put this object.
			var index = GetIndex(ref position);
			// Assign the bucket if possible, or create a new one if not.
			var bucket = m_Grid[index];

			if (bucket == null)
			{
				// Buckets are created only when a cell first receives an object, so empty cells
				// cost no list.
				bucket = new List<T>(m_BucketSize);
				m_Grid[index] = bucket;
			}

			bucket.Add(obj);
			return index;
		}


		/// <summary>
		/// Uses the index from Add rather than a position, so an object that has moved since it was
		/// added is still found in its old bucket.
		/// </summary>
		public bool Remove(T obj, int index)
		{
			if (obj == null || index >= m_Grid.Length) return false;
			return m_Grid[index].Remove(obj);
		}

		/// <summary>
		/// Recomputes the cell from the current position, so it returns false for an object that
		/// has moved to another cell since Add.
		/// </summary>
		public bool Contains(T obj, ref Vector3 position)
		{
			var index = GetIndex(ref position);
			var bucket = m_Grid[index];

			if (bucket == null) return false;
			return bucket.Contains(obj);
		}

		#region ASSIGNMENT

		/// <summary>
		/// Positions outside the grid are clamped into the border cells, so outlying objects
		/// collect in the nearest edge buckets; the cell is clamped before the byte cast, which
		/// would wrap a negative or large one.
		/// </summary>
		public int GetIndex(ref Vector3 position)
		{
			var useheight = m_UseHeightInArray;
			var cellspace = m_CellSpace;
			var width = m_Width;
			var height = m_Height;
			var depth = m_Depth;
			var offset = m_Offset;

			// Example with offset 0, cellSpace 0.5 and width 4: x = 1.3 gives 2.6, which truncates
			// to cell 2, and x = -1 clamps to cell 0.
			var x = GetXIndex(ref position, ref offset, cellspace, width);
			var y = GetYIndex(ref position, ref offset, cellspace, height);
			var z = GetZIndex(ref position, ref offset, cellspace, depth);
			// Example with w = 4 and dh = 4: cell (2, 1, 3) maps to 2 + 4 * (1 + 4 * 3) = 54.
			return GetIndex(x, y, z, width, useheight ? height : depth);
		}

		private byte GetXIndex(ref Vector3 position, ref Vector3 offset, float cellSpace, byte width)
		{
			// The byte cast truncates toward zero, so each cell covers [k * cellSpace, (k + 1) *
			// cellSpace) measured from offset.
			return Clamp((byte)Mathf.Clamp((position.x - offset.x) / cellSpace, 0, byte.MaxValue), 0, (byte)(width - 1));
		}

		private byte GetYIndex(ref Vector3 position, ref Vector3 offset, float cellSpace, byte height)
		{
			return Clamp((byte)Mathf.Clamp((position.y - offset.y) / cellSpace, 0, byte.MaxValue), 0, (byte)(height - 1));
		}

		private byte GetZIndex(ref Vector3 position, ref Vector3 offset, float cellSpace, byte depth)
		{
			return Clamp((byte)Mathf.Clamp((position.z - offset.z) / cellSpace, 0, byte.MaxValue), 0, (byte)(depth - 1));
		}

		private int GetIndex(byte x, byte y, byte z, byte w, byte dh)
		{
			return x + w * (y + dh * z);
		}
		#endregion

		#region UTILITIES
		private static byte Clamp(byte value, byte min, byte max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		private static byte Max(byte value1, byte value2)
		{
			return (value1 < value2) ? value2 : value1;
		}

		private Bounds GetBoundingBox(byte x, byte y, byte z, float cellSpace, ref Vector3 offset)
		{
			// Find the cell's centre.
			var newX = (x + 0.5f) * cellSpace;
			// Gives the cube of one cell, centred at (index + 0.5) * cellSpace plus offset.
			var newY = (y + 0.5f) * cellSpace;
			var newZ = (z + 0.5f) * cellSpace;
			// Add offset back on.
			var pos = new Vector3(newX, newY, newZ) + offset;
			// Create a 3D cube showing the bucket.
			return new Bounds(pos, new Vector3(cellSpace, cellSpace, cellSpace));
		}
		#endregion

		#region DEBUG
		public int DrawDebug(Plane[] frustrum, Material material, Color color, FluidAxes axes, Vector3 position)
		{
			// SetPass must come before the GL calls, and GL.LINES joins vertices in pairs. The
			// count returned is the total number of objects in the outlined cells, not a count of
			// lines.
			material.SetPass(0);

			GL.Color(color);
			GL.Begin(GL.LINES);

			var count = Draw(frustrum, axes, ref position);

			GL.End();

			return count;
		}

		private int Draw(Plane[] frustum, FluidAxes axes, ref Vector3 pos)
		{
			int linesDrawn = 0;

			var width = m_Width;
			var height = m_Height;
			var depth = m_Depth;
			Bounds bounds;
			int index;
			int ptr;
			List<T> bucket;
			var points = new FixedArray8<Vector3>();

			var useheight = m_UseHeightInArray;
			var cellspace = m_CellSpace;
			var offset = m_Offset;

			// For each bucket in the array
			for (byte x = 0; x < width; ++x)
			{
				for (byte y = 0; y < height; ++y)
				{
					for (byte z = 0; z < depth; ++z)
					{
						bounds = GetBoundingBox(x, y, z, cellspace, ref offset);

						// On a 2D axis pair, cells are moved onto the plane through pos on the
						// dropped axis, so every layer along that axis draws in the same place.
						switch (axes)
						{
							case FluidAxes.XY:
								bounds.center = new Vector3(bounds.center.x, bounds.center.y, pos.z);
								break;
							case FluidAxes.XZ:
								bounds.center = new Vector3(bounds.center.x, pos.y, bounds.center.z);
								break;
							case FluidAxes.YZ:
								bounds.center = new Vector3(pos.x, bounds.center.y, bounds.center.z);
								break;
						}

						// Find if this bucket is visible.
						if (!GeometryUtility.TestPlanesAABB(frustum, bounds))
						{
							// Not visible
						}
						else
						{
							// Only cells that are visible and hold at least one object are
							// outlined.
							index = GetIndex(x, y, z, width, useheight ? height : depth);
							bucket = m_Grid[index];

							if (bucket == null || bucket.Count <= 0)
							{
								// Empty bucket
							}
							else
							{
							
								// Points 0 to 3 form the top face (max.y) and 4 to 7 the bottom
								// face in the same order, so point i sits directly above point i +
								// 4.
								points[0] = bounds.max;
								points[1] = new Vector3(bounds.min.x, bounds.max.y, bounds.max.z);
								points[2] = new Vector3(bounds.min.x, bounds.max.y, bounds.min.z);
								points[3] = new Vector3(bounds.max.x, bounds.max.y, bounds.min.z);
								points[4] = new Vector3(bounds.max.x, bounds.min.y, bounds.max.z);
								points[5] = new Vector3(bounds.min.x, bounds.min.y, bounds.max.z);
								points[6] = bounds.min;
								points[7] = new Vector3(bounds.max.x, bounds.min.y, bounds.min.z);

								// Each pass emits one top edge, one vertical edge and one bottom
								// edge, which gives the cube's 12 edges over 4 passes.
								for (ptr = 0; ptr < 4; ptr++)
								{
									GL.Vertex3(points[ptr].x, points[ptr].y, points[ptr].z);
									index = (ptr + 1) % 4;
									GL.Vertex3(points[index].x, points[index].y, points[index].z);

									index = ptr + 4;
									GL.Vertex3(points[ptr].x, points[ptr].y, points[ptr].z);
									GL.Vertex3(points[index].x, points[index].y, points[index].z);

									GL.Vertex3(points[index].x, points[index].y, points[index].z);
									index = 4 + (ptr + 1) % 4;
									GL.Vertex3(points[index].x, points[index].y, points[index].z);
								}

								linesDrawn += bucket.Count;
							}
						}
					}
				}
			}
			return linesDrawn;
		}
		#endregion

		public void Query(ref Vector3 position, List<T> neighbors)
		{
			byte xindex = 0;
			byte yindex = 0;
			byte zindex = 0;

			int index;
			List<T> bucket = null;

			var width = m_Width;
			var height = m_Height;
			var depth = m_Depth;
			var cellspace = m_CellSpace;
			var useheight = m_UseHeightInArray;
			var offset = m_Offset;

			// No index should ever be < 0 because the GetIndex system clamps. Pretty sure this to be true, but can't always trust something so mission critical.
			for (var x = -1; x < 2; x++)
			{
				for (var y = -1; y < 2; y++)
				{
					for (var z = -1; z < 2; z++)
					{
						// The centre cell is computed again on every pass because the previous
						// pass moved xindex, yindex and zindex by its offset.
						if (width != 0) xindex = GetXIndex(ref position, ref offset, cellspace, width);
						if (height != 0) yindex = GetYIndex(ref position, ref offset, cellspace, height);
						if (depth != 0) zindex = GetZIndex(ref position, ref offset, cellspace, depth);
						// Skips the -1 offset on a cell at 0, where the byte addition below would
						// otherwise wrap to 255.
						if ((width != 0 && xindex == 0 && x < 0) ||
							(height != 0 && yindex == 0 && y < 0) ||
							(depth != 0 && zindex == 0 && z < 0)) continue;

						// (byte)-1 is 255 and byte addition wraps, so adding it subtracts one: 5
						// becomes 4.
						xindex += (byte)x;
						yindex += (byte)y;
						zindex += (byte)z;

						// Drops neighbour cells past the far edge of the grid.
						if (xindex >= width || yindex >= height || zindex >= depth) continue;

						index = GetIndex(xindex, yindex, zindex, width, useheight ? height : depth);
						bucket = m_Grid[index];

						if (bucket == null) continue;

						// Contents are appended to whatever neighbors already holds; the list is
						// not cleared here, and the queried object itself can be included.
						neighbors.AddRange(bucket);
					}
				}
			}
		}
	}
}
