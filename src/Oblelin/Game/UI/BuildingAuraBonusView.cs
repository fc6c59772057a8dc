/*
 * Displays a building's aura quality bonus by reading it in UpdateState, showing it as a
 * multiplier and feeding a comparison state derived from it to the dispatcher.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class BuildingAuraBonusView : StateView<Entity, ComparisonResult>
    {
        [SerializeField]
        private bool m_selfDisable;

        [SerializeField]
        private NumberTarget m_value;

        protected  override bool IsValid(Entity data)
        {
            return base.IsValid(data) && ECS.Exists(data) && ECS.Has<QualityComponent>(data);
        }
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var bonus = BuildingQualityUtils.GetAuraQualityBonus(Data);
            // With self-disable on, a bonus within float tolerance of zero hides the whole object.
            if (m_selfDisable)
                gameObject.SetActive(!Mathf.Approximately(bonus, 0));
            // Shown as a multiplier: a bonus of 0.25 displays 1.25.
            m_value.Set(1 + bonus);
            Dispatcher.SetState(bonus.FromFloat());
        }
    }
}
