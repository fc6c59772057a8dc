/*
 * Fills in BestCost and line-of-sight flags for one sector's cells, spreading outward from the
 * destination on one thread. Cells whose cost improves are queued and processed again, and each
 * dequeued cell takes its Los from neighbors one step nearer the destination. The destination's
 * Cost is zeroed during the run and restored at the end.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;

namespace Oblelin.Game.AI.Flowfield
{
	[BurstCompile]
	public struct IntegrationJob : IJob
	{
		public int2 SectorSize;
		public int2 SectorPos;
		
		public NativeArray<FlowFieldCell> SectorCells;

		public NativeQueue<int> CellsToCheck;

		public int2 Dst;

		public void Execute() {
			// Subtracting SectorPos makes Dst local to this sector, and the result must lie inside
			// it to index the cells.
			Dst -= SectorPos;

			int dstIndex = FlowFieldUtils.GridToIndex(Dst, SectorSize);
			FlowFieldCell dstCell = SectorCells[dstIndex];

			byte initialCost = dstCell.Cost;

			dstCell.BestCost = 0;
			dstCell.Cost = 0;
			dstCell.Los = true;
			SectorCells[dstIndex] = dstCell;
			
			CellsToCheck.Enqueue(dstIndex);

			while (CellsToCheck.Count > 0) {
				int curIndex = CellsToCheck.Dequeue();
				FlowFieldCell curCell = SectorCells[curIndex];

				int2 curPos = FlowFieldUtils.IndexToGrid(curIndex, SectorSize);
				if (math.any(curPos != Dst)) {
					// check los
					curCell.Los = CalculateLos(curPos);
					SectorCells[curIndex] = curCell;
				}

				for (int j = 0; j < CellNeighbors.STRAIGHT_NEIGHBORS.Length; j++) {
					int2 neighborPos = curPos + CellNeighbors.STRAIGHT_NEIGHBORS[j];
					if (math.any(neighborPos < 0) || math.any(neighborPos >= SectorSize)) continue;
					int neighborIndex = FlowFieldUtils.GridToIndex(neighborPos, SectorSize);
					FlowFieldCell neighbor = SectorCells[neighborIndex];
					// Only straight neighbors are relaxed, and only when the new sum is lower.
					// BestCost values must therefore start above any reachable total for cells to
					// be reached, and a cell can be queued more than once.
					if (neighbor.IsObstacle || neighbor.Cost + curCell.BestCost >= neighbor.BestCost) {
						continue;
					}

					neighbor.BestCost = (ushort)(neighbor.Cost + curCell.BestCost);
					SectorCells[neighborIndex] = neighbor;
					CellsToCheck.Enqueue(neighborIndex);
				}
			}

			dstCell = SectorCells[dstIndex];
			dstCell.Cost = initialCost;
			SectorCells[dstIndex] = dstCell;
		}

		// we dont really need a "supercover" line drawing tho, we could use the regular bresenham optionally, but this is just fine.
		private bool CalculateLos(int2 at) {
			var delta = Dst - at;
			int2 nabs = math.abs(delta);
			int2 sign = math.sign(delta);
			
			// go out of bounds fix
			if (math.any(at + sign < 0) || math.any(at + sign >= SectorSize)) {
				return false;
			}
			
			bool los = false;

			// Checks the step along the longer axis, or both steps when the axes are equal, and a
			// diagonal step must also see. Example: at (0,0) with Dst (3,1), it needs Los at (1,0)
			// and (1,1). On an exact diagonal, an obstacle on either side cell blocks it.
			if (nabs.x >= nabs.y) {
				if (SectorCells[FlowFieldUtils.GridToIndex(at + new int2(sign.x, 0), SectorSize)].Los)
					los = true;
			}

			if (nabs.y >= nabs.x) {
				if (SectorCells[FlowFieldUtils.GridToIndex(at + new int2(0, sign.y), SectorSize)].Los)
					los = true;
			}

			if (math.all(nabs > 0)) {
				if (!SectorCells[FlowFieldUtils.GridToIndex(at + sign, SectorSize)].Los) {
					los = false;
				} else {
					if (nabs.y == nabs.x) {
						if (SectorCells[FlowFieldUtils.GridToIndex(at + new int2(sign.x, 0), SectorSize)].IsObstacle ||
						    SectorCells[FlowFieldUtils.GridToIndex(at + new int2(0, sign.y), SectorSize)].IsObstacle)
							los = false;
					}
				}
			}

			return los;
		}
	}
}
