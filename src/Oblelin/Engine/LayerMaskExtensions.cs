/*
 * Tests a layer's bit by checking that OR-ing it in leaves the mask unchanged.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public static class LayerMaskExtensions
    {
        public static bool HasFlag(this LayerMask mask, int unityGameObjectLayer)
        {
            return (mask == (mask | (1 << unityGameObjectLayer)));
        }
    }
}
