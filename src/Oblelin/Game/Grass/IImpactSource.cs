/*
 * Implementers record their impact commands into a supplied render CommandBuffer.
 */
using UnityEngine.Rendering;

namespace Oblelin.Game.Grass
{
    public interface IImpactSource
    {
        public void AddToBuffer(CommandBuffer buffer);
    }
}
