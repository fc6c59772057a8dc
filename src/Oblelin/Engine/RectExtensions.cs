/*
 * Provides Rect helpers for margins, equal horizontal slices, and containment and overlap tests
 * that count edges as inside.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public static class RectExtensions
    {
        public static Rect ApplyMargin(this Rect rect, int margin)
        {
            // Each side moves in by margin; e.g. (0,0,100,50) with margin 5 becomes (5,5,90,40).
            return new Rect(rect.x + margin, rect.y + margin, rect.width - (margin * 2), rect.height - (margin * 2));
        }
        
        public static Rect HorizontalSection(this Rect rect, int total, int index)
        {
            // Width 90 split into total 3 gives 30, so index 2 starts at x + 60.
            float sectionWidth = rect.width / total;
            return new Rect(rect.x + index * sectionWidth, rect.y, sectionWidth, rect.height);
        }

		public static bool ContainsInclusive(this Rect rect, Vector2 point)
		{
            return point.x >= rect.xMin && point.x <= rect.xMax &&
                   point.y >= rect.yMin && point.y <= rect.yMax;
		}
		
		public static bool OverlapsInclusive(this Rect rect, Rect other)
		{
			return other.xMax >= rect.xMin && other.xMin <= rect.xMax &&
				   other.yMax >= rect.yMin && other.yMin <= rect.yMax;
		}
    }
}
