/*
 * Shows whether the viewed character entity is the player and, for the player only, its attribute
 * and skill point totals. On each refresh it points the entity view dispatcher at the current
 * entity, dispatches the player flag through the UI event dispatcher as a step of the animation
 * process, and then writes the point values read from the entity's level data.
 */
using System;
using System.Threading;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Equipment;
using Game.Character.Scripts.Level;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class OverviewCommonStatusPanelUI : EntityViewUI, IUICustomEventProvider
    {
        [SerializeField]
        private UIEventDispatcher m_dispatcher;

        [SerializeField]
        private EntityViewDispatcher m_entityViewDispatcher;
        
        [SerializeField]
        private TextTarget m_APValue;
        [SerializeField]
        private TextTarget m_SPValue;

        public Type AdditionalEvents => typeof(CharacterState);

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_entityViewDispatcher.Setup(Data);
            bool isPlayer = ECS.EntityManager.HasComponent<PlayerCharacterComponent>(Data);
            process.Add(m_dispatcher.Dispatch((UIEventMask)CharacterState.IsPlayer, isPlayer, cancellationToken: cancellationToken));
            if (isPlayer)
            {
                // Non-player entities skip this block, so the AP and SP texts keep whatever values
                // were last set.
                BaseLevelData data = ECS.GetObject<BaseLevelData>(Data);
                m_APValue.Set<float>(data.AttributePoints);
                m_SPValue.Set<float>(data.SkillPoints);
            }
        }

        private enum CharacterState
        {
            IsPlayer = UIEventMask.BIT20
        }
    }
}
