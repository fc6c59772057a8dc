/*
 * Shows a mastery's level, its current and needed points, and a progress bar driven through a
 * float dispatch list. The first refresh, or an instant one, sets the level text and snaps the bar
 * straight to the progress. Later refreshes animate the bar through every level passed since the
 * previous refresh.
 */
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MasteryProgressionView : ViewUI<MasteryUIData>
    {
        [SerializeField]
        private TextTarget m_levelText = default;
        [SerializeField]
        private TextTarget m_currentText = default;
        [SerializeField]
        private TextTarget m_maxText = default;
        [SerializeField]
        private FloatBehaviour.DispatchList m_valueDispatch = default;

        /// <summary>
        /// Level seen at the last refresh; null until the first refresh, which forces the direct
        /// path.
        /// </summary>
        private int? m_previousLevel;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_currentText.Set<float>(Data.CurrentLevelPoints);
            m_maxText.Set<float>(Data.ToNextLevelPoints);

            if (instant || !m_previousLevel.HasValue)
            {
                m_levelText.Set<int>(Data.Level);
                process.Add(m_valueDispatch.Dispatch(Data.NormalizedProgress, true, cancellationToken));
            }
            else
            {
                process.Add(DoProgressiveDispatch(cancellationToken));
            }

            m_previousLevel = Data.Level;
        }

        private async Task DoProgressiveDispatch(CancellationToken cancellationToken)
        {
            // Example: previous level 2, new level 4, progress 0.3. Levels 2 and 3 each snap to 0
            // and then fill to 1; level 4 snaps to 0 and fills to 0.3. If the level dropped, the
            // loop runs zero times.
            for (int level = m_previousLevel.Value; level <= Data.Level; ++level)
            {
                m_levelText.Set<int>(level);

                if (level > 0)
                {
                    await m_valueDispatch.Dispatch(0f, true, cancellationToken);
                }

                if (level == Data.Level)
                {
                    await m_valueDispatch.Dispatch(Data.NormalizedProgress, false, cancellationToken);
                }
                else
                {
                    await m_valueDispatch.Dispatch(1f, false, cancellationToken);
                }
            }
        }
    }
}
