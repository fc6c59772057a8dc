using System;
using Unity.Collections;
using Unity.Mathematics;
using Unity.Profiling;

namespace Oblelin.Game.AI.Flowfield
{
	// sector data
	public class FlowFieldSector : IDisposable
	{
		private int2 m_sectorSize;
		private int2 m_sectorPos;
		private int m_sectorIndex;
		private int2 m_gridSize;

		private NativeArray<FlowFieldCell> m_cells;
		/// <summary>
		/// Jobs write m_jobCells while callers read m_cells; CopyJobCells publishes job results
		/// once the jobs finish.
		/// </summary>
		private NativeArray<FlowFieldCell> m_jobCells;
		private NativeQueue<int> m_cellsToCheck;
		private NativeList<GridObstacle> m_obstacles;
		
		public int2 Dst;

		public FlowFieldSector(int2 sectorSize, int2 sectorPos, int sectorIndex) {
			m_sectorSize = sectorSize;
			m_sectorPos = sectorPos;
			m_sectorIndex = sectorIndex;

			// Both arrays start zeroed, so every cell begins with BestCost 0 until it is reset
			// before integration.
			m_cells = new NativeArray<FlowFieldCell>(sectorSize.x * sectorSize.y, Allocator.Persistent, NativeArrayOptions.ClearMemory);
			m_jobCells = new NativeArray<FlowFieldCell>(sectorSize.x * sectorSize.y, Allocator.Persistent, NativeArrayOptions.ClearMemory);
			m_cellsToCheck = new NativeQueue<int>(Allocator.Persistent);
			m_obstacles = new NativeList<GridObstacle>(Allocator.Persistent);
		}

		/// <summary>
		/// Call this once after completion of the FlowFieldJob (when accessing the data manually).
		/// You could do this after the IntegrationJob as well, but not after it was scheduled, since you
		/// will be accessing the same variable from two different threads then.
		/// </summary>
		public void CopyJobCells() {
			m_jobCells.CopyTo(m_cells);
		}

		public NativeArray<FlowFieldCell> Cells => m_cells;
		public NativeArray<FlowFieldCell> JobCells => m_jobCells;
		public NativeQueue<int> CellsToCheck => m_cellsToCheck;

		public int2 SectorPos => m_sectorPos;
		public int2 SectorSize => m_sectorSize;
		public int SectorIndex => m_sectorIndex;
		public NativeList<GridObstacle> Obstacles => m_obstacles;

		/// <summary>
		/// Owns all four native containers; they are Persistent and must be disposed exactly once,
		/// after every job using them has completed.
		/// </summary>
		public void Dispose() {
			m_cells.Dispose();
			m_jobCells.Dispose();
			m_cellsToCheck.Dispose();
			m_obstacles.Dispose();
		}
	}
}
