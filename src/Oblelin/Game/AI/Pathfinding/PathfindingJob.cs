/*
 * Burst-compiled A* search over a rectangular grid of PathNode values, using four-way moves and
 * Manhattan step costs. Nodes are stored row-major and updated in place as costs and parent links
 * improve. An open list holds the frontier and a closed hash set holds the nodes already expanded.
 * If the goal ends up with a parent link, the chain is walked back from the goal and written into
 * the entity's PathPositionData buffer.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;

namespace Oblelin.Game.AI.Pathfinding
{
    [BurstCompile]
    public struct PathFindingJob : IJob
    {
        /// <summary>
        /// Cost of one orthogonal step; ManhattanDistance scales by it, so two adjacent cells are
        /// 10 apart.
        /// </summary>
        private const int MOVE_STRAIGHT_COST = 10;
        /// <summary>
        /// Extra 30 added when leaving an occupied node, so that step costs 40 instead of 10.
        /// </summary>
        private const int MOVE_BUILDING_COST = MOVE_STRAIGHT_COST * 3;
        /// <summary>
        /// Only the initial capacity of the closed set; it grows as needed.
        /// </summary>
        private const int DEFAULT_PATH_SIZE = 64;

        /// <summary>
        /// Freed automatically when the job finishes, so the scheduling code must not read it
        /// afterwards.
        /// </summary>
        [DeallocateOnJobCompletion] public NativeArray<PathNode> pathNodeArray;
        /// <summary>
        /// Safety checks are off so jobs scheduled for different entities can share this lookup;
        /// each job writes only the buffer of its own entity.
        /// </summary>
        [NativeDisableContainerSafetyRestriction] public BufferFromEntity<PathPositionData> pathBuffer;
        public int2 startPosition;
        public int2 endPosition;
        public int2 gridSize;
        public Entity entity;

        public void Execute()
        {
            int endNodeIndex = GetGridIndex(endPosition, gridSize.x);

            PathNode startNode = pathNodeArray[GetGridIndex(startPosition, gridSize.x)];
            // Zero cost makes the start the first node chosen from the open list.
            startNode.gCost = 0;
            startNode.CalculateFCost();
            pathNodeArray[startNode.index] = startNode;

            NativeArray<int2> neighbourOffsetArray = new (4, Allocator.Temp);
            // Left
            neighbourOffsetArray[0] = new int2(-1, +0); 
            // Right
            neighbourOffsetArray[1] = new int2(+1, +0); 
            // Up 
            neighbourOffsetArray[2] = new int2(+0, +1);  
            // Down
            neighbourOffsetArray[3] = new int2(+0, -1);  

            NativeList<int> openList = new (Allocator.Temp);
            JacksonDunstan.NativeCollections.NativeHashSet<int> closedSetList = new JacksonDunstan.NativeCollections.NativeHashSet<int>(DEFAULT_PATH_SIZE, Allocator.Temp);
            openList.Add(startNode.index);

            // Ends either when the goal is selected or when the open list empties because the goal
            // is unreachable.
            while (openList.Length > 0)
            {
                // Linear scan of the open list, so each iteration costs time in proportion to the
                // frontier size.
                var currentNodeIndex = CalculateLowestCostFNodeIndex(openList, pathNodeArray);
                var currentNode = pathNodeArray[currentNodeIndex];
                // The goal is tested when it is selected, not when it is first pushed onto the
                // open list.
                if (currentNodeIndex == endNodeIndex)
                { 
                    // Reached the end node
                    break;
                }

                // Remove current node from Open List
                for (int i = 0; i < openList.Length; i++)
                {
                    if (openList[i] == currentNodeIndex)
                    {
                        // Order in the open list does not matter because the lowest fCost is found
                        // by scanning, so swap-back removal loses nothing.
                        openList.RemoveAtSwapBack(i);
                        break;
                    }
                }

                closedSetList.TryAdd(currentNodeIndex);

                for (int i = 0; i < neighbourOffsetArray.Length; i++)
                {
                    var neighbourOffset = neighbourOffsetArray[i];
                    var neighbourPosition = currentNode.pos + neighbourOffset;
                    if (!IsWithinGridBounds(neighbourPosition, gridSize))
                    {
                        // Neighbour not valid position
                        continue;
                    }

                    var neighbourNodeIndex = GetGridIndex(neighbourPosition, gridSize.x);
                    if (closedSetList.Contains(neighbourNodeIndex))
                    {
                        // Already searched this node
                        continue;
                    }

                    var neighbourNode = pathNodeArray[neighbourNodeIndex];
                    if (!neighbourNode.isWalkable)
                    {
                        // Not walkable
                        continue;
                    }

                    // Example: a current node at (2,3) with gCost 20 gives neighbour (3,3) a cost
                    // of 20 + 10 = 30, or 60 if the current node is occupied.
                    var tentativeGCost = currentNode.gCost + ManhattanDistance(currentNode.pos, neighbourPosition);
                    // The penalty depends on the node being left, not on the neighbour being
                    // entered.
                    if (currentNode.occupiedBy != Entity.Null)
                    {
                        // Penalize moving through occupied nodes
                        tentativeGCost += MOVE_BUILDING_COST;
                    }

                    // Only a strictly lower cost rewires the neighbour; on a tie the earlier
                    // parent is kept.
                    if (tentativeGCost < neighbourNode.gCost)
                    {
                        neighbourNode.cameFromIndex = currentNodeIndex;
                        neighbourNode.gCost = tentativeGCost;
                        neighbourNode.CalculateFCost();
                        pathNodeArray[neighbourNodeIndex] = neighbourNode;

                        // Contains is a linear scan; it keeps an index from appearing twice in the
                        // open list.
                        if (!openList.Contains(neighbourNodeIndex))
                            openList.Add(neighbourNode.index);
                    }
                }
            }

            openList.Dispose();
            closedSetList.Dispose();
            neighbourOffsetArray.Dispose();

            // Cleared even when no path is found, so the receiver then sees an empty buffer.
            var pathBufferArray = pathBuffer[entity];
            pathBufferArray.Clear();
            PathNode pathNode = pathNodeArray[endNodeIndex];
            // A goal with no parent link was not reached by the search, so no positions are
            // written.
            if (pathNode.cameFromIndex != -1)
            {
                NativeList<int2> path = CalculatePath(pathNodeArray, pathNode);

                // Reverse list so that
                // The highest index will hold the closest node to the target
                // Then AI could just "pop" the last node when it reaches the current node
                for (var i = path.Length - 1; i >= 0; i--)
                {
                    pathBufferArray = pathBuffer[entity];
                    pathBufferArray.Add(new PathPositionData
                    {
                        position = path[i],
                        occupiedBy = pathNodeArray[GetGridIndex(path[i], gridSize.x)].occupiedBy
                    });
                }

                path.Dispose();
            }
        }

        private bool IsWithinGridBounds(int2 pos, int2 gridSize)
        {
            return pos.x >= 0 && pos.y >= 0 && pos.x < gridSize.x && pos.y < gridSize.y;
        }

        /// <summary>
        /// Row-major: on a grid 10 wide, (3,2) maps to 3 + 2 * 10 = 23.
        /// </summary>
        public static int GetGridIndex(int2 position, int gridWith)
        {
            return position.x + position.y * gridWith;
        }

        public static int ManhattanDistance(int2 aPosition, int2 bPosition)
        {
            // Example: (0,0) to (2,3) is 5 steps, giving 50.
            return (math.abs(aPosition.x - bPosition.x) + math.abs(aPosition.y - bPosition.y)) * MOVE_STRAIGHT_COST;
        }

        public static int CalculateLowestCostFNodeIndex(NativeList<int> openList, NativeArray<PathNode> pathNodeArray)
        {
            // Expects a non-empty list. Only a strictly lower fCost replaces the current best, so
            // ties keep the earliest entry.
            var lowestCostNode = pathNodeArray[openList[0]];
            for (var i = 0; i < openList.Length; i++)
            {
                var node = pathNodeArray[openList[i]];
                if (node.fCost < lowestCostNode.fCost)
                    lowestCostNode = node;
            }

            return lowestCostNode.index;
        }

        private NativeList<int2> CalculatePath(NativeArray<PathNode> pathNodeArray, PathNode endNode)
        {
            NativeList<int2> path = new (Allocator.Temp);
            if (endNode.cameFromIndex == -1)
                // From End node to Start node
                // Exit early if end node wasn't explored yet
                return path;

            // Collected from the goal backwards to the node with no parent, so the list runs from
            // end to start.
            path.Add(endNode.pos);
            var pathNode = endNode;
            while (pathNode.cameFromIndex != -1)
            {
                var cameFromNode = pathNodeArray[pathNode.cameFromIndex];
                path.Add(cameFromNode.pos);
                pathNode = cameFromNode;
            }

            return path;
        }
    }
}
