using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.AI.Flowfield;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI
{
    /// <summary>
    /// Provides information like velocity and position as relatively fast as possible to any other script
    ///
    /// Gets neigbor data asychnronously
    /// </summary>
    [DefaultExecutionOrder(-1)]
    public class NeighborManager : MonoSingleton<NeighborManager>
    {
        /// <summary>
        /// Raised as (old index, new index) when a removal moves the last unit into the freed slot.
        /// Holders of the old index must switch to the new one.
        /// </summary>
        public static event Action<short, short> OnIndexChange;

        [SerializeField, Min(1)]
        private int m_cellSize = 10;

        /// <summary>
        /// Capacity of every native container. AddUnit returns -1 beyond it.
        /// </summary>
        private const int MAX_UNITS = 500;

        private const int MULTIPLIER = 1000;

        /// <summary>
        /// Main-thread copy that the setters edit at any time.
        /// </summary>
        private NativeList<SteeringUnit> m_units;

        /// <summary>
        /// Per-frame snapshot read by the grid job, so edits to m_units during the frame don't
        /// touch data the job is reading.
        /// </summary>
        private NativeList<SteeringUnit> m_jobUnits;

        private NativeMultiHashMap<int, SteeringUnit> m_grid;

        public List<NeighborRequest> m_neighborRequests = new List<NeighborRequest>(128);

        private bool m_jobPending   = false;

        private JobHandle m_gridJobHandle;

        /// <summary>
        /// Initializes some arrays
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();

            // Persistent allocations live until OnMonoDestroy disposes them.
            m_units     = new NativeList<SteeringUnit>(MAX_UNITS, Allocator.Persistent);
            m_jobUnits  = new NativeList<SteeringUnit>(MAX_UNITS, Allocator.Persistent);
            m_grid      = new NativeMultiHashMap<int, SteeringUnit>(MAX_UNITS, Allocator.Persistent);
        }

        /// <summary>
        /// Cleans up memory at the end of the lifetime of the script
        /// </summary>
        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();

            m_jobUnits.Dispose();
            m_units.Dispose();
            m_grid.Dispose();
            // Outstanding requests are still delivered, and their TempJob lists disposed, so they
            // don't leak.
            for (var i = 0; i < m_neighborRequests.Count; i++)
            {
                var request = m_neighborRequests[i];
                request.JobHandle.Complete();
                request.NeighborUpdatable.OnNeighborUpdated(request.NeighborJob.Neighbors);
                request.NeighborJob.Neighbors.Dispose();
            }
        }

        /// <summary>
        /// Adds a unit to memory
        /// </summary>
        /// <param name="position">Position of the unit</param>
        /// <param name="velocity">Velocity of the unit</param>
        /// <param name="radius">Radius of the unit</param>
        /// <returns>Unique index to get the neighbor value in the future</returns>
        public short AddUnit(float3 position, float3 velocity, float radius, int layer)
        {
            if (m_units.Length < MAX_UNITS)
            {
                SteeringUnit unit = new SteeringUnit
                {
                    Position    = position,
                    Velocity    = velocity,
                    Index       = (short)m_units.Length,
                    Radius      = radius,
                    Layer       = layer
                };
                m_units.Add(unit);
                return unit.Index;
            }

            // Callers get -1 when full. Every setter treats -1 as a no-op.
            return -1;
        }
        
        /// <summary>
        /// Updates a unit using the index
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="position">position</param>
        /// <param name="velocity">velocity</param>
        public void UpdateUnit(short index, float3 position, float3 velocity)
        {
            // -1 is the handle AddUnit gives out when full.
            if (index == -1)
            {
                return;
            }

            var unit    = m_units[index];
            unit.Position   = position;
            unit.Velocity   = velocity;
            m_units[index]  = unit;
        }

        public void DisableCollisions(short index, bool disableCollisions)
        {
            if(index == -1)
            {
                return;
            }

            var unit    = m_units[index];
            unit.DisableCollision   = disableCollisions;
            m_units[index]          = unit;
        }

        /// <summary>
        /// Sets a unit to an obstacle
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="obstacle">true or false</param>
        public void SetObstacle(short index, bool obstacle)
        {
            if (index == -1)
            {
                return;
            }

            var unit            = m_units[index];
            unit.Obstacle       = obstacle;
            m_units[index]      = unit;
        }

        /// <summary>
        /// Sets this unit to a player
        /// </summary>
        /// <param name="index">index</param>
        public void SetPlayer(short index, bool player)
        {
            if (index == -1)
            {
                return;
            }

            var unit        = m_units[index];
            unit.IsPlayer   = player;
            m_units[index]  = unit;
        }

        public void SetLayer(short index, int layer)
        {
            if (index == -1)
            {
                return;
            }

            var unit        = m_units[index];
            unit.Layer      = layer;
            m_units[index]  = unit;
        }

        /// <summary>
        /// Remove unit from array
        /// </summary>
        /// <param name="index">index</param>
        public void RemoveUnit(short index)
        {
            // -1 is the handle AddUnit gives out when full.
            if (index == -1)
            {
                return;
            }
            // Remembers the current last unit before the swap-back, since that is the one that
            // moves into the hole.
            short lastIndex = 0;
            int arrIndex    = 0;
            if (m_units.Length > 1)
            {
                lastIndex   = m_units[m_units.Length - 1].Index;
                arrIndex    = (m_units.Length - 1);
            }

            m_units.RemoveAtSwapBack(index);

            // Nothing moved when the removed unit was already last, so no index change is raised.
            if (m_units.Length > 0 && index != arrIndex)
            {
                var unit    = m_units[index];
                unit.Index  = index;
                m_units[index]  = unit;
                OnIndexChange?.Invoke(lastIndex, index);
            }
        }

        /// <summary>
        /// Updates the broad-phase structure and schedules the job
        /// </summary>
        private void Update()
        {
            // With no units nothing is scheduled, and LateUpdate must not wait on a stale handle.
            if (m_units.Length == 0)
            {
                m_jobPending    = false;
                return;
            }

            m_jobPending    = true;
            // The grid is rebuilt from scratch every frame, so units that moved land in their new
            // cell.
            m_grid.Clear();
            m_jobUnits.Clear();
            m_jobUnits.CopyFrom(m_units);

            var gridJob = new FillGridJob
            {
                CellSize    = m_cellSize,
                Grid        = m_grid.AsParallelWriter(),
                Units       = m_jobUnits,
                Multiplier  = MULTIPLIER
            };

            // Batches of 32 units per worker.
            m_gridJobHandle = gridJob.Schedule(m_jobUnits.Length, 32);
        }

        /// <summary>
        /// Ensures update happened before reading limiting data races
        /// </summary>
        private void LateUpdate()
        {
            // The grid job and every request that depends on it finish here, before results are
            // handed out.
            if (m_jobPending)
            {
                m_gridJobHandle.Complete();
                m_jobPending = false;
            }

            // Results arrive in the same frame the request was made. The list is disposed right
            // after the callback, so receivers must copy what they keep.
            for (var i = 0; i < m_neighborRequests.Count; i++)
            {
                var request = m_neighborRequests[i];
                request.JobHandle.Complete();
                request.NeighborUpdatable.OnNeighborUpdated(request.NeighborJob.Neighbors);
                request.NeighborJob.Neighbors.Dispose();
            }

            m_neighborRequests.Clear();
        }

        /// <summary>
        /// Gets all neighbors of a position
        /// </summary>
        /// <param name="position"></param>
        /// <param name="maxDistance"></param>
        /// <param name="neighborUpdatable"></param>
        public void GetNeighbors(float3 position, float maxDistance, INeighborUpdatable neighborUpdatable)
        {
            // Must run after this frame's Update scheduled the grid and before LateUpdate. The
            // result is delivered in LateUpdate.
            var neighborJob = new GetNeighborsJob
            {
                Position    = position,
                Grid        = m_grid,
                MaxDistance = maxDistance,
                Neighbors   = new NativeList<SteeringUnit>(128, Allocator.TempJob),
                CellSize    = m_cellSize,
                Multiplier  = MULTIPLIER
            };

            // Depends on the grid job, so the lookup never reads a half-filled map.
            var jobHandle = neighborJob.Schedule(m_gridJobHandle);

            var request = new NeighborRequest
            {
                NeighborUpdatable   = neighborUpdatable,
                NeighborJob         = neighborJob,
                JobHandle           = jobHandle
            };

            m_neighborRequests.Add(request);
        }

        #region JobStructs

        /// <summary>
        /// Fill the multi-hashmap with units by hashing it by its position, for faster retrieval times
        /// </summary>
        private struct FillGridJob : IJobParallelFor
        {
            /// <summary>
            /// Same thing as a dictionary, but allows for multiple entities in one index
            /// </summary>
            public NativeMultiHashMap<int, SteeringUnit>.ParallelWriter Grid;

            /// <summary>
            /// Size of a cell for the flow field table
            /// </summary>
            public int CellSize;

            /// <summary>
            /// Multiplier for creating the hash
            /// </summary>
            public int Multiplier;

            /// <summary>
            /// Units within the world to be stored in the map
            /// </summary>
            [ReadOnly]
            public NativeList<SteeringUnit> Units;

            public void Execute(int index)
            {
                var unit    = Units[index];
                var hash    = SteeringUnit.GetPositionHash(unit.Position, CellSize, Multiplier);
                Grid.Add(hash, unit);
            }
        }

        /// <summary>
        /// Gets every unit around a point in a certain range, and stores it in a native array to be used on the other side of the job
        ///
        /// Must be completed before acquring data
        /// </summary>
        [BurstCompile]
        public struct GetNeighborsJob : IJob
        {
            /// <summary>
            /// The grid containing all of the entities, mapped via their positions
            /// </summary>
            [ReadOnly]
            public NativeMultiHashMap<int, SteeringUnit> Grid;

            /// <summary>
            /// The provided world position
            /// </summary>
            public float3 Position;

            /// <summary>
            /// The output array containing all units within range
            /// </summary>
            public NativeList<SteeringUnit> Neighbors;

            /// <summary>
            /// See cell size
            /// </summary>
            public int CellSize;

            /// <summary>
            /// Hashing multiplier
            /// </summary>
            public int Multiplier;

            /// <summary>
            /// Maximum distance in which another unit can be
            /// </summary>
            public float MaxDistance;

            public void Execute()
            {
                var key = SteeringUnit.GetPositionHash(Position, CellSize, Multiplier);

                // Clamps large radii. With CellSize 10, any MaxDistance over 20 becomes 20.
                if ((MaxDistance / 2f) > CellSize)
                {
                    MaxDistance = CellSize * 2f;
                }
                // Squared so the comparison below needs no square root.
                var maxDist = MaxDistance * MaxDistance;


                GetNeighbors(key, maxDist);

                // Starts at 1, skipping the first offset; the own cell was searched above.
                for (var i = 1; i < CellNeighbors.ALL_NEIGHBORS.Length; i++)
                {
                    var offset = CellNeighbors.ALL_NEIGHBORS[i];
                    // Offsets are scaled by the search radius, not the cell size. Offsets that
                    // land in the own cell are skipped by the key check.
                    var neighborKey = SteeringUnit.GetPositionHash(Position + new float3(offset.x * MaxDistance, 0, offset.y * MaxDistance), CellSize, Multiplier);
                    if(neighborKey == key)
                    {
                        continue;
                    }

                    GetNeighbors(neighborKey, maxDist);
                }
            }

            /// <summary>
            /// Determines if units are close enough to be considered neighbors
            /// </summary>
            /// <param name="key">Hash for world position</param>
            /// <param name="maxDist">Max distance from the position to be considered a neighbor</param>
            private void GetNeighbors(in int key, float maxDist)
            {
                if(Grid.TryGetFirstValue(key, out var unit, out var iterator))
                {
                    do
                    {
                        // Strictly inside the radius. A unit exactly at MaxDistance is not a
                        // neighbor.
                        if(math.lengthsq(unit.Position - Position) < maxDist)
                        {
                            Neighbors.Add(unit);
                        }
                    }
                    while (Grid.TryGetNextValue(out unit, ref iterator));
                }
            }
        }

        /// <summary>
        /// Same as <see cref="GetNeighborsJob"/> only does it parallel job style
        /// </summary>
        [BurstCompile]
        private struct GetNeighborsJobParallel : IJobParallelFor
        {
            /// <summary>
            /// The grid containing all of the entities, mapped via their positions
            /// </summary>
            [ReadOnly]
            public NativeMultiHashMap<int, SteeringUnit> Grid;

            /// <summary>
            /// The provided world position
            /// </summary>
            public float3 Position;

            [WriteOnly]
            public NativeList<SteeringUnit>.ParallelWriter Neighbors;

            /// <summary>
            /// Maximum distance in which another unit can be
            /// </summary>
            public float MaxDistance;

            /// <summary>
            /// Hashing key for Grid
            /// </summary>
            [ReadOnly]
            public NativeArray<int> Keys;

            public void Execute(int index)
            {
                var key     = Keys[index];
                var maxDist = MaxDistance * MaxDistance;

                if(Grid.TryGetFirstValue(key, out var unit, out var iterator))
                {
                    do
                    {
                        if(math.lengthsq(unit.Position - Position) < maxDist)
                        {
                            // AddNoResize needs the list capacity reserved before scheduling.
                            Neighbors.AddNoResize(unit);
                        }
                    }
                    while (Grid.TryGetNextValue(out unit, ref iterator));
                }
            }
        }

        /// <summary>
        /// Keeps the job copy so its Neighbors list can be read and disposed once JobHandle
        /// completes.
        /// </summary>
        public struct NeighborRequest
        {
            public GetNeighborsJob NeighborJob;

            public INeighborUpdatable NeighborUpdatable;

            public JobHandle JobHandle;
        }

        #endregion
    }
}
