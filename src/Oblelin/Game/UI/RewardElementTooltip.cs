/*
 * Tooltip body for a reward: Setup copies the given RewardElementUI's Title and Description into
 * two text targets.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
   public class RewardElementTooltip : UIWidget,ISetupable<RewardElementUI>
   {
        [SerializeField]
        TextTarget m_titleText;

        [SerializeField]
        TextTarget m_descriptionText;

        public void Setup(RewardElementUI data)
        {
            SetupTooltipDescription(data);
        }

        void SetupTooltipDescription(RewardElementUI data)
        {
            m_titleText.Set(data.Title);
            m_descriptionText.Set(data.Description);
        }
   }
}
