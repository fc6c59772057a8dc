/*
 * Sizes a vertical progress line against promotion steps. Prepare clears the recorded steps,
 * AddStep records each step's absolute y-position and keeps the largest as the container height,
 * and Initialize then applies that height. Initialize stretches the completion line to the step
 * reached, so it must be called after all the AddStep calls.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class PromotionCompletionLine : MonoBehaviour
    {
        public void Prepare()
        {
            // Clear record as new size re-generated
            m_steps.Clear();
            m_height = 0;
        }

        public void AddStep(float yPosition)
        {
            yPosition = Mathf.Abs(yPosition);

            // Record the height for this content container
            m_height = Mathf.Max(m_height, yPosition);
            m_steps.Add(yPosition);
        }

        private List<float>     m_steps = new List<float>();
        [SerializeField] private RectTransform    m_completionLine    = null;
        private float m_height;

        public void Initialize()
        {
            var rectTransform = (RectTransform)transform;
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, m_height);

            if (Application.isPlaying)
            {
                for (int i = 0; i < Singleton<PromotionManager>.Instance.Promotions.Count; i++)
                {
                    if (Singleton<PromotionManager>.Instance.Promotions[i].PromotionStatus != PromotionStatus.Completed)
                    {
                        // The line ends at the step before the first promotion that is not
                        // completed. For example, if promotion 3 is the first unfinished one, it
                        // ends at step 2. When promotion 0 is unfinished, the index clamps to step
                        // 0.
                        var promotionIndex = Mathf.Clamp(i - 1, 0, m_steps.Count);
                        m_completionLine.sizeDelta = new Vector2(m_completionLine.sizeDelta.x, m_steps[promotionIndex]);

                        // When every promotion is completed the line ends at the last step.
                        return;
                    }
                }

                // This is reached only when every promotion is completed.
                if (m_steps.Count > 0)
                {
                    m_completionLine.sizeDelta = new Vector2(m_completionLine.sizeDelta.x, m_steps[m_steps.Count - 1]);
                }
            }
            else
            {
                // Outside play mode the line goes to a random recorded step, because Random.Range
                // with ints excludes the upper bound.
                int randomIndex = Random.Range(0, m_steps.Count);
                m_completionLine.sizeDelta = new Vector2(m_completionLine.sizeDelta.x, m_steps[randomIndex]);
            }
        }
    }
}
