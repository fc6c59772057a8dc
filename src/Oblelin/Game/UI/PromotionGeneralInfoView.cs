/*
 * Shows a promotion's icon, name and description from its config, and also refreshes in the
 * editor.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class PromotionGeneralInfoView : ViewUI<PromotionConfig>
    {
        [SerializeField] private Image m_icon;
        [SerializeField] private TextTarget m_name;
        [SerializeField] private TextTarget m_description;

        public override bool ExecuteInEditor => true;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {   
            // The icon is optional; Unity's object check skips it when no image is assigned.
            if (m_icon)
            {
                m_icon.sprite = Data.PromotionInfo.Icon;
            }
            
            m_name.Set(Data.PromotionInfo.Name);
            m_description.Set(Data.PromotionInfo.Description);
        }
    }
}
