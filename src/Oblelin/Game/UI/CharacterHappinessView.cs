/*
 * Shows a character's happiness as a number and as a HappinessState bucket, scaling current
 * happiness against the maximum that the happiness config gives for the character's visitor
 * rarity.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CharacterHappinessView : EntityViewUI, IUIEnumEventProvider<HappinessState>
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        [SerializeField]
        private IntegerTextTarget m_textValue;
        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) && ECS.Has<HappinessComponent>(data) && ECS.Has<VisitorRarityComponent>(data);
        }
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // The rarity component is read directly; IsValid requires both HappinessComponent
            // and VisitorRarityComponent.
            VisitorRarityComponent rarityComp = ECS.Get<VisitorRarityComponent>(Data);
            int currentHappiness = ECS.Get<HappinessComponent>(Data).Value;
            int maxHappiness = HappinessConfig.Instance.GetMaxHappiness(rarityComp.Value);
            // Integer math splits the range into fifths: with max 100, happiness 59 gives 59*5/100
            // = 2, and exactly 100 gives 5.
            process.Add(m_dispatcher.SetState((HappinessState)(currentHappiness * 5 / maxHappiness), instant));
            // The number is animated through the same process as the state change.
            m_textValue.Set(currentHappiness, process, instant);
        }
    }
}
