/*
 * Fills the skill tooltip from a SkillTreeNodeTipData: name, attribute-aware description, cooldown
 * and energy cost, unlock cost in skill points, and a learning-state flag with an optional control
 * tip. While data is set, it listens for ACTIVE_SKILLS_CHANGED on the data's entity. While
 * enabled, it listens globally for temporary attribute-point changes. Both events rerun only
 * RefreshLearningState, not the full Refresh. OnDataSet subscribes before calling Refresh, and
 * OnDataRelease unsubscribes with the same entity.
 */
using System;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using static Oblelin.Engine.GeneralECS.Common.ECS;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    using static Oblelin.Engine.GeneralECS.Common.ECS;

    /// <summary>
    /// Tooltip input: the entity whose attributes and points are read, the skill shown, an optional
    /// tree node, and whether the control tip may appear.
    /// </summary>
    public struct SkillTreeNodeTipData
    {
        public Entity RelatedEntity;
        public BaseSkillConfig RelatedSkillConfig;
        public SkillNodeConfig RelatedNodeConfig;
        public bool ShowControlTip;

        /// <summary>
        /// Defaults give a plain skill tooltip. The control tip is allowed but never shown, because
        /// it also needs a node config.
        /// </summary>
        public SkillTreeNodeTipData(Entity entity, BaseSkillConfig skillConfig, SkillNodeConfig nodeConfig = null, bool showControlTip = true)
        {
            RelatedEntity = entity;
            RelatedSkillConfig = skillConfig;
            RelatedNodeConfig = nodeConfig;
            ShowControlTip = showControlTip;
        }
    }
    
    public class SkillTreeNodeDetail : DataWidget<SkillTreeNodeTipData>, IUICustomEventProvider
    {
        public Type AdditionalEvents => typeof(SkillState);

        [SerializeField] private TMP_Text m_name;
        [SerializeField] private TMP_Text m_description;
        
        [Header("Additional Info")]
        
        [SerializeField] private GameObject m_cooldownEnergyGroup;
        [SerializeField] private Option<TextTarget> m_cooldown;
        [SerializeField] private Option<TextTarget> m_energy;
        [SerializeField] private LocalizationParamsManager m_unlockCost;
        [SerializeField] private GameObject m_unlockCostGrp;

        [Header("Control Tip")]
        
        [SerializeField] private GameObject m_controlTipGrp;
        
        private void OnEnable()
        {
            EventBus.AddListener<AttributePointChangeData>(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, OnAttributePointChange);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<AttributePointChangeData>(CharacterEvents.ATTRIBUTES_POINTS_TEMPORARY_CHANGED, OnAttributePointChange);
        }

        protected override void OnDataSet(SkillTreeNodeTipData data)
        {
            // Keyed to data.RelatedEntity, so a successful learn on that character, raised by
            // SkillTreeItemButton.OnActivated, refreshes this tooltip.
            EventBus.WithContext(data.RelatedEntity).AddListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, RefreshLearningState);
            
            Refresh();
        }

        protected override void OnDataRelease(SkillTreeNodeTipData data)
        {
            // Removes the listener through the released data's entity, the same context used when
            // it was added.
            EventBus.WithContext(data.RelatedEntity).RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, RefreshLearningState);
        }

        private void Refresh()
        {
            Entity entity = Data.RelatedEntity;
            BaseSkillConfig skillConfig = Data.RelatedSkillConfig;
            SkillNodeConfig NodeConfig = Data.RelatedNodeConfig;
            bool isActiveSkill = skillConfig is BaseActiveSkillConfig;
            m_dispatcher.Dispatch((UIEventMask)SkillState.IsActive, isActiveSkill);
            
            m_name.text = skillConfig.Name;
            
            var attributes = entity.Get<CharacterAttributesComponent>(); 
            m_description.text = skillConfig.GetLocalizedDescription(attributes);
            
            // Cooldown is shown only when positive; zero hides that option.
            m_cooldown.WithState(skillConfig.Cooldown > 0f).Set(skillConfig.Cooldown);
            bool skillContainsCost = skillConfig is BaseActiveSkillConfig;
            // Energy cost exists only on active skills; for passive skills the option is hidden
            // and 0 is passed.
            m_energy.WithState(skillContainsCost).Set(skillContainsCost ? ((BaseActiveSkillConfig)skillConfig).Cost : 0f);
            
            // The shared group hides when neither cooldown nor energy is shown.
            m_cooldownEnergyGroup.SetActive(skillConfig.Cooldown > 0f || skillContainsCost);
   
            if (NodeConfig)
            {
                m_unlockCostGrp.SetActive(true);
                int skillPointsCost = SkillTreeHandler.GetSkillPointsCost(entity, NodeConfig);
                // Fills the SP_COUNT parameter of the localized unlock-cost text.
                m_unlockCost.SetParameterValue("SP_COUNT", skillPointsCost.ToString());
            }
            else
            {
                m_unlockCostGrp.SetActive(false);
            }
            
            RefreshLearningState();
        }
        
        private void RefreshLearningState()
        {
            Entity entity = Data.RelatedEntity;
            SkillNodeConfig NodeConfig = Data.RelatedNodeConfig;

            // Both flags stay false when no node config is present.
            bool isSkillPointsWarningShown = false;
            bool isSkillLearnable = false;
            
            if (NodeConfig)
            {
                var playable = ECS.EntityManager.HasComponent<PlayerCharacterComponent>(entity);
                var levelData = ECS.EntityManager.GetComponentObject<BaseLevelData>(entity);
                int skillPointsCost = SkillTreeHandler.GetSkillPointsCost(entity, NodeConfig);
                bool skillPointsEnough = levelData.SkillPoints >= skillPointsCost;
                
                var isLearned = Data.RelatedNodeConfig && SkillTreeHandler.IsLearned(entity, NodeConfig);
                var isUnlocked = Data.RelatedNodeConfig && SkillTreeHandler.IsUnlocked(entity, NodeConfig);
                
                // True for a player character's unlearned node that is still locked or lacks the
                // points. For example, an unlocked node costing 2 with 1 point gives true, the
                // same node with 2 points gives false, and a learned node always gives false.
                isSkillLearnable = playable && !isLearned && !(isUnlocked && skillPointsEnough);
                
                // With ShowControlTip set, the control tip shows exactly when the flag above is
                // false, such as for a learned node or an unlocked one with enough points.
                isSkillPointsWarningShown = Data.ShowControlTip && !isSkillLearnable;
            }
            
            // SkillPointsWarning receives the flag computed above.
            m_dispatcher.Dispatch((UIEventMask)SkillState.SkillPointsWarning, isSkillLearnable);
            m_controlTipGrp.SetActive(isSkillPointsWarningShown);
        }

        private void OnAttributePointChange(AttributePointChangeData attributePointChangeData)
        {
            // Temporary attribute changes rerun only the learning state; the description text is
            // not rebuilt here.
            RefreshLearningState();
        }

        private enum SkillState
        {
            IsActive = 1 << 19,
            SkillPointsWarning = 1 << 20,
        }
    }
}
