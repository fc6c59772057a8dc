/*
 * Callback for a finished path, given its position buffer and a path version number.
 */
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI.Pathfinding
{
    public interface IPathReceiver
    {
        void OnPathComplete(DynamicBuffer<PathPositionData> buff, int pathVersion);
    }
}
