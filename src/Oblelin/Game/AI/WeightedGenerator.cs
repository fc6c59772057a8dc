/*
 * Picks candidates in proportion to integer weights while spreading picks out over time. Each
 * candidate keeps a running score, and the pick is drawn against the positive scores. Every score
 * then grows by its weight, and the winner loses the total that was drawn against.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class WeightedGenerator<T>
    {
        private List<int> m_probabilities;
        private List<int> m_weights;
        private List<T> m_candidates;

        public WeightedGenerator(IEnumerable<T> candidates, IEnumerable<int> weights)
        {
            m_candidates = new List<T>(candidates);
            m_weights = new List<int>(weights);
            m_probabilities = new List<int>(weights);
        }

        public T GetNext()
        {
            // A single candidate is returned without any change to the scores.
            if (m_candidates.Count == 1) return m_candidates[0];

            var rand = Random.Range(0f, 1f);
            var probSum = m_probabilities.Where(x => x > 0).Sum();

            var randomPointer = probSum * rand;

            var index = 0;
            var probAccum = 0;
            for (var i = 0; i < m_probabilities.Count; i++)
            {
                if (m_probabilities[i] <= 0) continue;
                // Index of the first positive score at or after i, which is i itself, since
                // scores that are zero or negative are skipped.
                var candidate = m_probabilities.Select((value, position) => new {value, index = position})
                    .Where(pair => pair.value > 0 && !(pair.index < i))
                    .FirstOrDefault()
                    .index;                
                // With scores {1,3}, the sum is 4, and rand 0.5 gives a pointer of 2. It misses
                // (0,1] and falls in (1,4], so index 1 wins. A pointer of exactly 0 matches no
                // range, so index stays 0.
                if (randomPointer > probAccum && randomPointer <= probAccum + m_probabilities[candidate])
                {
                    index = candidate;
                    break;
                }

                probAccum += m_probabilities[candidate];
            }

            for (var i = 0; i < m_probabilities.Count; i++)
            {
                m_probabilities[i] += m_weights[i];
                if (index != i || probSum <= 0) continue;
                // Continuing the example, the scores become {1+1, 3+3-4} = {2,2}. If every score
                // was zero or less, probSum is 0 and nothing is subtracted.
                m_probabilities[i] -= probSum;
            }

            return m_candidates[index];
        }
    }
}
