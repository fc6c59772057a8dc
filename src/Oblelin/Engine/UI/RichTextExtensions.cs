/*
 * Wraps a value's text in a rich-text color tag holding the color's RGBA hex code.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public static class RichTextExtensions
    {
        public static string ApplyToText<T>(this Color color, T value) =>
            string.Format("<color=#{0}>{1}</color>",  ColorUtility.ToHtmlStringRGBA(color), value);
    }
}
