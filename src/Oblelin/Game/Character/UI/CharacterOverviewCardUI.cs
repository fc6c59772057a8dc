/*
 * Shows a character's name and combat stats, and redraws them whenever its entity changes level or
 * its stats update. Refresh reads the combat stats component through CombatStatsDataProvider and
 * fills one widget per stat. Roll count, stamina and roll cooldown are wrapped in Option and
 * passed through WithState with the entity's player tag. Listeners are added in OnDataSet and
 * removed in OnDataRelease for the same entity.
 */
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Game.Character.Scripts.Level;
using Game.General.Scripts.Player.Base;
using Oblelin.Game.UI;
using I2.Loc;
using Unity.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.Character.UI
{
    public class CharacterOverviewCardUI : EntityViewUI
    {
        [SerializeField] private TextTarget m_characterName;

        [SerializeField] private StatItemUIWidget m_hpAttribute;
        [SerializeField] private StatItemUIWidget m_enAttribute;
        [SerializeField] private Option<StatItemUIWidget> m_staminaAttribute;
        [SerializeField] private StatItemUIWidget m_moveSpeedAttribute;
        [SerializeField] private Option<StatItemUIWidget> m_numOfRollsAttribute;
        [SerializeField] private Option<StatItemUIWidget> m_rollCooldownAttribute;
        [SerializeField] private StatItemUIWidget m_criticalChanceAttribute;
        [SerializeField] private StatItemUIWidget m_criticalDamageAttribute;
        [SerializeField] private StatItemUIWidget m_armorAttribute;
        [SerializeField] private StatItemUIWidget m_encumbranceAttribute;

        [SerializeField] private TooltipElement m_encumbranceTooltipElement;
        [SerializeField] private LocalizedString m_encumbranceDesc;

        protected override void OnDataSet(Entity data)
        {
            base.OnDataSet(data);

            EventBus.WithContext(data).AddListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnLevelChanged);
            // STATS_UPDATED carries character logic rather than an entity, so OnStatusUpdated
            // filters by CharacterEntity.
            EventBus.WithContext(data).AddListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, OnStatusUpdated);
        }

        protected override void OnDataRelease(Entity data)
        {
            base.OnDataRelease(data);

            EventBus.WithContext(data).RemoveListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnLevelChanged);
            EventBus.WithContext(data).RemoveListener<BaseCharacterLogic>(CharacterEvents.STATS_UPDATED, OnStatusUpdated);
        }

        private void OnLevelChanged(Entity character)
        {
            // Refresh runs with no animation, instantly and with a default cancellation token.
            Refresh(AnimationFactory.None, true, default);
        }

        private void OnStatusUpdated(BaseCharacterLogic characterLogic)
        {
            if (characterLogic.CharacterEntity == Data)
                Refresh(AnimationFactory.None, true, default);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            var statsComponent = ECS.GetObject<CombatStatsComponent>(Data);
            var stats = new CombatStatsDataProvider(statsComponent);
            
            bool hasPlayerTag = ECS.EntityManager.HasComponent<PlayerCharacterComponent>(Data);
            // The name defaults to the player entity's name. For an entity without
            // PlayerCharacterComponent, it is replaced by the visitor data name.
            string characterName = ECS.GetObject<EntityNameComponent>(Singleton<GameData>.Instance.PlayerEntity).Name;

            if (!hasPlayerTag)
            {
                characterName = Singleton<BaseNpcDataManager>.Instance.GetVisitorData(Data).Name;
            }

            m_characterName.Set(characterName);
            m_hpAttribute.Setup(new StatItemUIData(new FloatStatValue(stats.GetHP()), null, false));
            m_enAttribute.Setup(new StatItemUIData(new FloatStatValue(stats.GetEnergy(), StatValueType.Integer), null, false));
            m_armorAttribute.Setup(new StatItemUIData(new FloatStatValue(stats.GetArmor()), null, false));
            m_moveSpeedAttribute.Setup(new StatItemUIData(new FloatStatValue(stats.GetMoveSpeed(), StatValueType.Percent), null, false));
            // The three Option-wrapped stats get WithState(hasPlayerTag) before Setup, and these
            // stats are built from player-specific getters.
            m_numOfRollsAttribute.WithState(hasPlayerTag).Setup(new StatItemUIData(new FloatStatValue(stats.GetNumberOfRolls(), StatValueType.Integer), null, false));
            // Stamina is computed from the entity's level data as well as its combat stats.
            m_staminaAttribute.WithState(hasPlayerTag).Setup(new StatItemUIData(new FloatStatValue(stats.GetPlayerStamina(ECS.GetObject<BaseLevelData>(Data)), StatValueType.Integer), null, false));
            // The multiplier is shifted by 1 before display, so a value of 0.5 becomes 1.5 as a
            // Percent value.
            m_criticalDamageAttribute.Setup(new StatItemUIData(new FloatStatValue(1 + stats.GetCritHitDmgMultiplier(), StatValueType.Percent), null, false));
            // Crit chance and encumbrance are read directly from the component instead of the data
            // provider.
            m_criticalChanceAttribute.Setup(new StatItemUIData(new FloatStatValue(statsComponent.AllWeaponsCritChanceBonus, StatValueType.Percent), null, false));
            m_rollCooldownAttribute.WithState(hasPlayerTag).Setup(new StatItemUIData(new FloatStatValue(stats.GetRollCooldown()), null, false));
            m_encumbranceAttribute.Setup(new StatItemUIData(new FloatStatValue(statsComponent.EncumbrancePenalty, StatValueType.Percent), null, false));
            m_encumbranceTooltipElement.SetBinder(go => go.ISetup(m_encumbranceDesc));
        }
    }
}
