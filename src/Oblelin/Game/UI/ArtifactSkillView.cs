/*
 * Shows the description of the first passive skill of an equipment config in an optional text
 * target. With no passive skills, the target's state is switched off and its text is cleared.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ArtifactSkillView : ViewUI<EquipmentItemConfig>
    {
        [SerializeField] private Option<TextTarget> m_artifactDesc;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var skills = Data.EquipmentConfig.PassiveSkillConfigs;
            var isActive = skills.Count > 0;
            var textTarget = m_artifactDesc.WithState(isActive);
            textTarget.Set(isActive ? skills[0].Description : string.Empty);
        }
    }
}
