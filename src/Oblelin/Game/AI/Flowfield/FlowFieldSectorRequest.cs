/*
 * Request pairing a flow-field sector index with an int2 grid destination.
 */
using Unity.Mathematics;

namespace Oblelin.Game.AI.Flowfield
{
    public struct FlowFieldSectorRequest
    {
        public int SectorIndex;
        public int2 Dst;
    }
}
