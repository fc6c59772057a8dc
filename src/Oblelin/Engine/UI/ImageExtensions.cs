/*
 * Assigns a sprite to a UI Image only when the Image is not null, and reports whether it did.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public static class ImageExtensions
    {
        public static bool TrySetSprite(this Image target, Sprite sprite)
        {
            if (target != null)
            {
                target.sprite = sprite;
                return true;
            }

            return false;
        }
    }
}
