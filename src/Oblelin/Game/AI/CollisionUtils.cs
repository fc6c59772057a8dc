using UnityEngine;

namespace Oblelin.Game.AI
{
	public static class CollisionUtils
	{
		/// <summary>
		/// True only if the layer's bit is set in the mask; for example layer 8 needs bit value 256.
		/// </summary>
		public static bool IsValidLayer(LayerMask layerMask, int layerIndex)
		{
			int mask = 1 << layerIndex;
			return (layerMask.value & mask) == mask;
		}
	}
}
