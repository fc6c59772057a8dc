using System.Collections.Generic;
using Oblelin.Engine;
using Unity.Collections;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI.Flowfield
{
    /// <summary>
    /// Keeps one flow field over the whole grid for every tracked target, rebuilt when the target
    /// changes cell or an obstacle changes. Grid x runs along world x and grid y along world z.
    /// </summary>
    public class FlowfieldManager : MonoSingleton<FlowfieldManager>
    {
        /// <summary>
        /// Every cell starts at this cost; obstacles are marked by a flag, not a higher cost.
        /// </summary>
        private const byte OPEN_COST = 1;

        private class TrackedField
        {
            public FlowFieldSector Sector;
            public readonly HashSet<Transform> Followers = new HashSet<Transform>();
            /// <summary>
            /// (-1,-1) never equals a clamped cell, so it cannot pass for a built destination.
            /// </summary>
            public int2 Dst = new int2(-1, -1);
        }

        [SerializeField] private FlowFieldSettings m_settings;

        private readonly HashSet<FlowFieldObstacle> m_obstacles = new HashSet<FlowFieldObstacle>();
        private readonly Dictionary<Transform, TrackedField> m_fields = new Dictionary<Transform, TrackedField>();
        private bool[] m_obstacleCells;
        /// <summary>
        /// Starts dirty so the first Update builds the obstacle grid and rebuilds every field.
        /// </summary>
        private bool m_obstaclesDirty = true;

        public FlowFieldSettings Settings => m_settings;

        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();
            foreach (var field in m_fields.Values)
            {
                // Sectors hold native memory and must be disposed before the dictionary is
                // dropped.
                field.Sector.Dispose();
            }
            m_fields.Clear();
        }

        public int2 WorldToGrid(Vector3 position)
        {
            // With origin zero and CellSize 2, (5,3,-1) gives (2.5,1.5,-0.5) and cell (2,-1);
            // height is ignored.
            Vector3 local = (position - m_settings.WorldOrigin) / m_settings.CellSize;
            return new int2(Mathf.FloorToInt(local.x), Mathf.FloorToInt(local.z));
        }

        public bool IsOnFlowfield(Vector3 position)
        {
            return IsInGrid(WorldToGrid(position));
        }

        public void AddObstacle(FlowFieldObstacle obstacle)
        {
            // Marks dirty only when the set changed; a duplicate add or an absent remove leaves
            // the flag.
            m_obstaclesDirty |= m_obstacles.Add(obstacle);
        }

        public void RemoveObstacle(FlowFieldObstacle obstacle)
        {
            m_obstaclesDirty |= m_obstacles.Remove(obstacle);
        }

        public void ObstacleMoved(FlowFieldObstacle obstacle)
        {
            // Any move forces a full obstacle rebuild next Update, whether or not the obstacle is
            // registered.
            m_obstaclesDirty = true;
        }

        /// <summary>
        /// The field toward a target is built on the first follower and kept until the last one
        /// untracks it.
        /// </summary>
        public void TrackTarget(Transform target, Transform follower)
        {
            // Built at once on the first follower, so the field is usable before the next Update.
            if (!m_fields.TryGetValue(target, out var field))
            {
                field = new TrackedField { Sector = new FlowFieldSector(m_settings.GridSize, int2.zero, m_fields.Count) };
                m_fields.Add(target, field);
                Build(target, field);
            }
            // A HashSet, so the same follower tracked twice counts once and one untrack removes
            // it.
            field.Followers.Add(follower);
        }

        public void UntrackTarget(Transform target, Transform follower)
        {
            // Unity's == also treats a destroyed target as null, so its field is left as it is.
            if (target == null || !m_fields.TryGetValue(target, out var field))
            {
                return;
            }

            field.Followers.Remove(follower);
            // The last follower out disposes the sector; a later TrackTarget builds a fresh one.
            if (field.Followers.Count == 0)
            {
                field.Sector.Dispose();
                m_fields.Remove(target);
            }
        }

        public bool TryGetCell(Transform target, float3 position, out FlowFieldCell cell)
        {
            int2 coord = WorldToGrid(position);
            // The null check comes first because Dictionary.TryGetValue throws on a null key.
            if (target != null && m_fields.TryGetValue(target, out var field) && IsInGrid(coord))
            {
                // Reads the published Cells, not JobCells, so it always sees a finished build.
                cell = field.Sector.Cells[FlowFieldUtils.GridToIndex(coord, m_settings.GridSize)];
                return true;
            }

            cell = default;
            return false;
        }

        /// <summary>
        /// A unit step on the ground plane: along the field, or straight at the target from cells
        /// that see it. Zero off the grid or for an untracked target.
        /// </summary>
        public Vector3 GetDirection(Transform target, Vector3 position)
        {
            // An obstacle cell gives no direction, so a unit standing on one gets zero.
            if (!TryGetCell(target, position, out var cell) || cell.IsObstacle)
            {
                return Vector3.zero;
            }

            // The target's own cell has zero direction; straight-line pursuit covers it and cells
            // with line of sight.
            if (cell.Los || math.all(cell.Direction == int2.zero))
            {
                Vector3 toTarget = target.position - position;
                toTarget.y = 0;
                // Zero when the unit is level with the target, since a near-zero vector normalizes
                // to zero.
                return toTarget.normalized;
            }

            // Grid y maps to world z; a diagonal (1,1) becomes about (0.707, 0, 0.707).
            return new Vector3(cell.Direction.x, 0, cell.Direction.y).normalized;
        }

        private void Update()
        {
            if (m_obstaclesDirty)
            {
                RebuildObstacles();
            }

            // Build changes only a field's contents, never the dictionary, so enumerating here is
            // allowed.
            foreach (var pair in m_fields)
            {
                // A destroyed target is skipped; its field stays until its followers untrack it.
                if (pair.Key == null)
                {
                    continue;
                }

                // Rebuilds when obstacles changed or the target's clamped cell moved; movement
                // within a cell costs nothing.
                if (m_obstaclesDirty || math.any(ClampToGrid(WorldToGrid(pair.Key.position)) != pair.Value.Dst))
                {
                    Build(pair.Key, pair.Value);
                }
            }

            // Cleared only after every field has been rebuilt against the new obstacle grid.
            m_obstaclesDirty = false;
        }

        private void RebuildObstacles()
        {
            int2 size = m_settings.GridSize;
            // Reallocated only when the grid size changed; otherwise cleared in place to avoid
            // garbage.
            if (m_obstacleCells == null || m_obstacleCells.Length != size.x * size.y)
            {
                m_obstacleCells = new bool[size.x * size.y];
            }
            else
            {
                System.Array.Clear(m_obstacleCells, 0, m_obstacleCells.Length);
            }

            foreach (var obstacle in m_obstacles)
            {
                GridObstacle rect = obstacle.ToGrid();
                // Bounds are inclusive; on a 10x10 grid, Min (-2,3) and Max (1,5) cover columns
                // 0..1, rows 3..5.
                int2 min = math.max(rect.Min, int2.zero);
                int2 max = math.min(rect.Max, size - 1);
                // A rectangle wholly off the grid ends up with min above max, so these loops run
                // zero times.
                for (int y = min.y; y <= max.y; y++)
                {
                    for (int x = min.x; x <= max.x; x++)
                    {
                        m_obstacleCells[FlowFieldUtils.GridToIndex(new int2(x, y), size)] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Integrates costs out from the target's cell, then points every open cell at its
        /// cheapest neighbour, and publishes the result.
        /// </summary>
        private void Build(Transform target, TrackedField field)
        {
            // TrackTarget can build before any Update; the dirty flag stays set, so Update
            // rebuilds again.
            if (m_obstacleCells == null)
            {
                RebuildObstacles();
            }

            FlowFieldSector sector = field.Sector;
            NativeArray<FlowFieldCell> cells = sector.JobCells;
            // Each build starts clean: open cost, BestCost at ushort.MaxValue as unreached,
            // obstacle flag copied by index.
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = new FlowFieldCell
                {
                    Cost = OPEN_COST,
                    BestCost = ushort.MaxValue,
                    IsObstacle = m_obstacleCells[i]
                };
            }

            // Clamped so a target off the grid still gets a field toward the nearest edge cell.
            field.Dst = ClampToGrid(WorldToGrid(target.position));
            sector.Dst = field.Dst;
            // Cleared so leftovers from the previous build do not seed this integration.
            sector.CellsToCheck.Clear();

            var integration = new IntegrationJob
            {
                SectorSize = sector.SectorSize,
                SectorPos = sector.SectorPos,
                SectorCells = cells,
                CellsToCheck = sector.CellsToCheck,
                Dst = field.Dst
            };
            JobHandle handle = integration.Schedule();

            var directions = new FlowFieldJob
            {
                SectorCells = cells,
                Dst = field.Dst,
                SectorSize = sector.SectorSize
            };
            // The direction job waits on the integration handle, and Complete blocks, so Build
            // finishes within the call.
            directions.Schedule(cells.Length, 64, handle).Complete();

            // Published only after both jobs complete, so readers never see a half-built field.
            sector.CopyJobCells();
        }

        private bool IsInGrid(int2 coord)
        {
            // The lower bound is inclusive and the upper exclusive, so GridSize itself is off the
            // grid.
            return math.all(coord >= 0) && math.all(coord < m_settings.GridSize);
        }

        private int2 ClampToGrid(int2 coord)
        {
            // On a 100x80 grid, (-3,120) clamps to (0,79).
            return math.clamp(coord, int2.zero, m_settings.GridSize - 1);
        }
    }
}
