/*
 * Tracks free day ranges for weather placement. Span is a start plus a length, and its end, Last,
 * is exclusive. SpanContainer keeps an ordered linked list of free spans that starts as one range.
 * Cutting a chosen span out of a free span leaves only the parts before and after it.
 */
using System.Linq;
using System.Collections.Generic;

namespace Oblelin.Game.Calendar
{
    public struct Span
    {
        public int Start;
        public int Duration;

        public Span(int start, int duration)
        {
            Start = start;
            Duration = duration;
        }

        public int Last => Start + Duration;

        public bool Contains(Span other) => Contains(other.Start, other.Duration);
        public bool Contains(int start, int duration) => Start <= start && Start + Duration >= start + duration;
        /// <summary>
        /// Spans that only touch also count as colliding: a span ending at 5 collides with one
        /// starting at 5.
        /// </summary>
        public bool Collide(Span other) => other.Last >= Start && !(other.Start > Last);
    }

    public class SpanContainer
    {
        LinkedList<Span> m_availableSpaces;

        /// <summary>
        /// Set only by the constructors, as the size of the initial range; reservations do not
        /// lower it.
        /// </summary>
        public int MaxSpace { get; private set; }

        public SpanContainer(int start, int end)
        {
            m_availableSpaces = new LinkedList<Span>();
            m_availableSpaces.AddFirst(new Span()
            {
                Start = start,
                Duration = end - start
            });
            MaxSpace = end - start;
        }

        public SpanContainer(int size)
        {
            m_availableSpaces = new LinkedList<Span>();
            m_availableSpaces.AddFirst(new Span()
            {
                Start = 0,
                Duration = size
            });
            MaxSpace = size;
        }

        public void ReserveSpace(Span span)
        {
            for (var node = m_availableSpaces.First; node != null;)
            {
                // Next is read before RemoveSpan replaces the current node, so the loop walks the
                // original nodes and skips the fragments just inserted.
                var next = node.Next;
                if (span.Collide(node.Value))
                {
                    RemoveSpan(node, span);
                }
                node = next;
            }
        }

        public bool TryPutSpan(Span span)
        {
            var node = m_availableSpaces.First;
            // Finds the first free span that fully holds the requested one; false means no single
            // gap is large enough.
            while (node != null && !node.Value.Contains(span))
            {
                node = node.Next;
            }

            if (node != null)
            {
                RemoveSpan(node, span);
                return true;
            }

            return false;
        }

        void RemoveSpan(LinkedListNode<Span> node, Span space)
        {
            var parentSpace = node.Value;
            if (!space.Collide(parentSpace))
            {
                return;
            }

            // Cutting (10, 5) out of free (0, 30) leaves (0, 10) before it and (15, 15) after it.
            // A span that only touches the free span leaves it unchanged.
            if (space.Start > parentSpace.Start)
            {
                m_availableSpaces.AddBefore(node, new Span(parentSpace.Start, space.Start - parentSpace.Start));
            }

            if (space.Last < parentSpace.Last)
            {
                m_availableSpaces.AddAfter(node, new Span(space.Last, parentSpace.Duration - (space.Last - parentSpace.Start)));
            }

            m_availableSpaces.Remove(node);
        }

        public bool TrySelectRandomSpan(int duration, out Span span)
        {
            var availableSpaceCandidates = m_availableSpaces.Where(s => s.Duration >= duration).ToList();
            if (availableSpaceCandidates.Count == 0)
            {
                span = default;
                return false;
            }

            var selectedSpan = UnityEngine.Random.Range(0, availableSpaceCandidates.Count);
            // Random.Range with ints excludes its maximum, so a 4-day span in free span (0, 10)
            // starts somewhere from 0 to 5. When the two lengths are equal, the span starts where
            // the free span starts.
            var start = availableSpaceCandidates[selectedSpan].Start + UnityEngine.Random.Range(0, availableSpaceCandidates[selectedSpan].Duration - duration);
            span = new Span(start, duration);
            return true;
        }
    }
}
