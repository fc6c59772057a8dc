/*
 * Turns already integrated path costs into per-cell step directions for one sector, with one cell
 * per parallel work item. Each free cell without line of sight looks at its straight and diagonal
 * neighbors and stores the offset to the cheapest one. Cells with line of sight get a zero
 * direction. It relies on BestCost and Los already being filled in, as IntegrationJob does.
 */
using System.Runtime.CompilerServices;
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Jobs;
using Unity.Mathematics;

namespace Oblelin.Game.AI.Flowfield
{
	[BurstCompile]
	public struct FlowFieldJob : IJobParallelFor
	{
		public NativeArray<FlowFieldCell> SectorCells;

		public int2 Dst;
		public int2 SectorSize;

		public unsafe void Execute(int index) {
			// Each work item writes only the Direction of its own slot through this ref, while
			// neighbors are only read.
			ref FlowFieldCell cell = ref UnsafeUtility.ArrayElementAsRef<FlowFieldCell>(NativeArrayUnsafeUtility.GetUnsafePtr(SectorCells), index);

			if (cell.IsObstacle) return;

			if (cell.Los) {
				cell.Direction = int2.zero;
				return;
			}
			
			int2 cellPos = IndexToGrid(index);
			// Starting from the cell's own cost means only strictly cheaper neighbors change
			// Direction. If none is cheaper, the Direction already stored stays.
			int bestCost = cell.BestCost;
			
			int2 neighborUp = cellPos + new int2(0, 1);
			int2 neighborDown = cellPos + new int2(0, -1);
			int2 neighborLeft = cellPos + new int2(-1, 0);
			int2 neighborRight = cellPos + new int2(1, 0);
			
			bool isUpValid = IsValid(neighborUp, out FlowFieldCell upCell);
			bool isDownValid = IsValid(neighborDown, out FlowFieldCell downCell);
			bool isLeftValid = IsValid(neighborLeft, out FlowFieldCell leftCell);
			bool isRightValid = IsValid(neighborRight, out FlowFieldCell rightCell);

			//corners
			if (isLeftValid) {
				CheckBestCost(ref cell, ref leftCell, cellPos, neighborLeft, ref bestCost);

				int2 leftUpCorner = cellPos + new int2(-1, 1);
				// A diagonal is tried only when both straight cells beside it are free, so a step
				// never cuts an obstacle corner. Because the comparison is strict, ties go to the
				// first one checked: left, left-up, up, up-right, right, right-down, down,
				// down-left.
				if (isUpValid && IsValid(leftUpCorner, out FlowFieldCell lc))
					CheckBestCost(ref cell, ref lc, cellPos, leftUpCorner, ref bestCost);
			}

			if (isUpValid) {
				CheckBestCost(ref cell, ref upCell, cellPos, neighborUp, ref bestCost);

				int2 upRightCorner = cellPos + new int2(1, 1);
				if (isRightValid && IsValid(upRightCorner, out FlowFieldCell uc))
					CheckBestCost(ref cell, ref uc, cellPos, upRightCorner, ref bestCost);
			}

			if (isRightValid) {
				CheckBestCost(ref cell, ref rightCell, cellPos, neighborRight, ref bestCost);

				int2 rightDownCorner = cellPos + new int2(1, -1);
				if (isDownValid && IsValid(rightDownCorner, out FlowFieldCell rc))
					CheckBestCost(ref cell, ref rc, cellPos, rightDownCorner, ref bestCost);
			}
			if (isDownValid) {
				CheckBestCost(ref cell, ref downCell, cellPos, neighborDown, ref bestCost);
				
				int2 downLeftCorner = cellPos + new int2(-1, -1);
				if (isLeftValid && IsValid(downLeftCorner, out FlowFieldCell dc))
					CheckBestCost(ref cell, ref dc, cellPos, downLeftCorner, ref bestCost);
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)] 
		private void CheckBestCost(ref FlowFieldCell cell, ref FlowFieldCell neighbor, int2 cellPos, int2 neighborPos, ref int bestCost) {
			if (neighbor.BestCost < bestCost) {
				bestCost = neighbor.BestCost;
				cell.Direction = neighborPos - cellPos;
			}
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)] 
		private unsafe bool IsValid(int2 pos, out FlowFieldCell cell) {
			// no fancy other data structures for neighbors, we do a simple index check
			// branching here is unavoidable
			if (math.any(pos < 0)) {
				cell = default;
				return false;
			}

			if (math.any(pos >= SectorSize)) {
				cell = default;
				return false;
			}

			// Out-of-range positions return before indexing. The element is copied into the out
			// value, so CheckBestCost reads a copy.
			cell = UnsafeUtility.ArrayElementAsRef<FlowFieldCell>(NativeArrayUnsafeUtility.GetUnsafeReadOnlyPtr(SectorCells), GridToIndex(pos));

			return !cell.IsObstacle;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)] 
		private int GridToIndex(int2 coord) {
			return coord.y * SectorSize.x + coord.x;
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)] 
		private int2 IndexToGrid(int index) {
			// Row-major layout. With SectorSize.x 4, index 6 gives (2, 1), and GridToIndex maps
			// that back to 1 * 4 + 2 = 6.
			return new int2(index % SectorSize.x, index / SectorSize.x);
		}
	}
}
