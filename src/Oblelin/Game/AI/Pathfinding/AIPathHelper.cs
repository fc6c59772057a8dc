using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI.Pathfinding
{
    /// <summary>
    /// Asks PathfindingSystem for a tile path to a destination and reads from it whether a
    /// building stands in the way. A result holds until the destination tile or the building
    /// layout (PathfindingSystem.Version) changes.
    /// </summary>
    public class AIPathHelper : MonoBehaviour, IPathReceiver
    {
        private Entity m_requestEntity = Entity.Null;
        private bool m_pending;
        private int2 m_requestedEnd;
        private bool m_hasResult;
        private int2 m_resultEnd;
        private int m_resultVersion;

        public PathResult Path { get; private set; }

        /// <summary>
        /// Tiles are one world unit; this gives the tile's centre on the ground.
        /// </summary>
        public static Vector3 PathToWorldPos(Vector2Int tile)
        {
            return new Vector3(tile.x + 0.5f, 0f, tile.y + 0.5f);
        }

        /// <summary>
        /// True when Path holds a result for this destination; otherwise a path is requested and
        /// the result arrives on a later frame.
        /// </summary>
        public bool CheckDestination(Vector3 from, Vector3 destination)
        {
            int2 end = ToTile(destination);
            if (m_hasResult && math.all(end == m_resultEnd) && m_resultVersion == PathfindingSystem.Version)
            {
                return true;
            }

            if (!m_pending || math.any(end != m_requestedEnd))
            {
                Request(ToTile(from), end);
            }
            return false;
        }

        public void OnPathComplete(DynamicBuffer<PathPositionData> buff, int pathVersion)
        {
            if (this == null || !m_pending)
            {
                return;
            }

            // The buffer runs from the start tile to the end tile. The first tile with a building
            // on it is where the way is blocked.
            var result = new PathResult
            {
                Destinatation = ToVector2Int(m_requestedEnd),
                CanReachDestination = buff.Length > 0
            };
            for (int i = 0; i < buff.Length; i++)
            {
                if (buff[i].occupiedBy != Entity.Null)
                {
                    result.AttackBuilding = true;
                    result.CanReachDestination = false;
                    result.building = buff[i].occupiedBy;
                    result.BuildingPosition = ToVector2Int(buff[i].position);
                    result.Destinatation = ToVector2Int(i > 0 ? buff[i - 1].position : buff[i].position);
                    break;
                }
            }

            Path = result;
            m_pending = false;
            m_hasResult = true;
            m_resultEnd = m_requestedEnd;
            m_resultVersion = pathVersion;
        }

        private void Request(int2 start, int2 end)
        {
            if (!ECS.Exists(m_requestEntity))
            {
                m_requestEntity = ECS.EntityManager.CreateEntity();
                ECS.AddDynamicBuffer<PathPositionData>(m_requestEntity);
            }
            else
            {
                // Writing the buffer marks it changed, which the system's change filter needs.
                ECS.GetDynamicBuffer<PathPositionData>(m_requestEntity).Clear();
            }

            ECS.AddObject(m_requestEntity, new PathfindingRequestComponent { Start = start, End = end, PathReceiver = this });
            m_pending = true;
            m_requestedEnd = end;
        }

        private void OnDestroy()
        {
            if (ECS.Exists(m_requestEntity))
            {
                ECS.EntityManager.DestroyEntity(m_requestEntity);
            }
        }

        private static int2 ToTile(Vector3 position)
        {
            return new int2(Mathf.FloorToInt(position.x), Mathf.FloorToInt(position.z));
        }

        private static Vector2Int ToVector2Int(int2 value)
        {
            return new Vector2Int(value.x, value.y);
        }
    }
}
