/*
 * Flow-field grid obstacles as min and max cells, and portals between indices.
 */
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.AI.Flowfield
{
    public struct GridObstacle
    {
        public int2 Min;
        public int2 Max;
    }
    
    /// <summary>
    /// Connections is a List, so copying a PortalData shares one list between the copies.
    /// </summary>
    [System.Serializable]
    public struct PortalData
    {
        public int Index;
        public int2 Center;
        public int FromIndex;
        public int ToIndex;
        public List<int> Connections;
    }
}
