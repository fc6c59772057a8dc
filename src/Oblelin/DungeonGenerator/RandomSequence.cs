/*
 * Hands out the items of a list one at a time in a random order that is fixed at construction.
 * Reset replays that same order and does not reshuffle.
 */
using System.Collections.Generic;

namespace Oblelin.DungeonGenerator
{
    public class RandomSequence<T>
    {
        private List<T> m_sequence;

        private int m_counter;

        public RandomSequence(List<T> collection)
        {
            // Shuffles a copy, so the caller's list keeps its order.
            m_sequence = new List<T>(collection);
            m_sequence.Shuffle();
        }

        public void Reset()
        {
            m_counter = 0;
        }

        public bool HasAvailableElements => m_counter < m_sequence.Count;

        /// <summary>
        /// There is no bound check, so call this only while HasAvailableElements is true.
        /// </summary>
        public T GetNext()
        {
            return m_sequence[m_counter++];
        }
    }
}
