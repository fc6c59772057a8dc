/*
 * Lists the learned active skills of a player character as buttons and equips the one a player
 * confirms into the chosen skill slot. Tree nodes are walked breadth-first from each root, then
 * general nodes are checked, and each match becomes an item whose OnSkillConfirmed calls
 * EquipSkill. SetCurrentSlot picks the target slot, and EquipSkill writes the entity's
 * ActiveSkillBufferData buffer and then raises ACTIVE_SKILLS_CHANGED.
 */
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class CharacterSkillSelectionList : UIWidget
    {
        [SerializeField]
        private ListView m_skillListContainer;

        [SerializeField]
        private SkillTreeItemEquipmentNode m_skillTreeltemButtonPrefab;

        private Entity m_target;
        /// <summary>
        /// Index into the active skill buffer that a confirmed skill goes to. A negative value
        /// makes EquipSkill do nothing, and the value is 0 until SetCurrentSlot is called.
        /// </summary>
        private int             m_currentSlot;

        public void Setup(Entity characterEntity)
        {
            m_target = characterEntity;
            RefreshSkillList();
        }

        public void RefreshSkillList()
        {
            // Detaches EquipSkill from the current items before clearing, so repeated refreshes do
            // not stack handlers on any item the list keeps or reuses.
            for (int index = 0; index < m_skillListContainer.Count; index++)
            {
                if (m_skillListContainer[index] is SkillTreeItemEquipmentNode skillTreeItem)
                {
                    skillTreeItem.OnSkillConfirmed -= EquipSkill;
                }
            }
            
            m_skillListContainer.Clear();

            // Entities without PlayerCharacterComponent get an empty list.
            if (ECS.EntityManager.HasComponent<PlayerCharacterComponent>(m_target))
            {
                PlayerEntityConfig playerCharacterConfig = ECS.GetConfig<PlayerEntityConfig>(m_target);

                foreach (SkillTreeNodeConfig rootNode in playerCharacterConfig.PlayerConfig.SkillTreeConfig.RootNodes)
                {
                    InstallTreeSkills(rootNode);
                }
                
                foreach (SkillGeneralNodeConfig generalNodeConfig in playerCharacterConfig.PlayerConfig.SkillTreeConfig.GeneralNodes)
                {
                    if (generalNodeConfig.SkillConfig is BaseActiveSkillConfig && SkillTreeHandler.IsLearned(m_target, generalNodeConfig))
                    {
                        SkillTreeItemEquipmentNode skillPackItem = m_skillListContainer.Add<SkillTreeItemEquipmentNode>(m_skillTreeltemButtonPrefab);
                        skillPackItem.OnSkillConfirmed += EquipSkill;
                        skillPackItem.Setup(new CharacterSkillPack(m_target, generalNodeConfig));
                    }
                }
            }
        }
        
        /// <summary>
        /// Children are queued before the node is tested, so learned descendants of an unlearned or
        /// passive node are still listed. For root A with children B and C, and D under B, the
        /// items come in the order A, B, C, D.
        /// </summary>
        private void InstallTreeSkills(SkillTreeNodeConfig root)
        { 
            Queue<SkillTreeNodeConfig> queue = new Queue<SkillTreeNodeConfig>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                SkillTreeNodeConfig treeNodeConfig = queue.Dequeue();
                
                foreach (SkillTreeNodeConfig child in treeNodeConfig.ChildSkillNodeConfigs)
                { 
                    queue.Enqueue(child);
                }

                if (treeNodeConfig.SkillConfig is BaseActiveSkillConfig && SkillTreeHandler.IsLearned(m_target, treeNodeConfig))
                {
                    SkillTreeItemEquipmentNode skillPackItem = m_skillListContainer.Add<SkillTreeItemEquipmentNode>(m_skillTreeltemButtonPrefab);
                    skillPackItem.OnSkillConfirmed += EquipSkill;
                    skillPackItem.Setup(new CharacterSkillPack(m_target, treeNodeConfig));
                    
                }
            }
        }

        public void SetCurrentSlot(int slotIdx)
        {
            m_currentSlot = slotIdx;
        }

        /// <summary>
        /// A skill already in another slot swaps places. With current slot 2 and the skill found in
        /// slot 0, slot 0 gets slot 2's old config and slot 2 gets the skill. A negative equipped
        /// slot means not equipped, and only the current slot is written.
        /// </summary>
        private void EquipSkill(SkillNodeConfig nodeConfig)
        {
            int equippedSlot = SkillTreeHandler.GetEquippedSlot(m_target, nodeConfig);
            if (equippedSlot == m_currentSlot || m_currentSlot < 0)
            {
                return; // no reason to equip in the same slot
            }
           
            DynamicBuffer<ActiveSkillBufferData> buffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(m_target);
            if (equippedSlot >= 0)
            {
                buffer[equippedSlot] = new ActiveSkillBufferData() { ConfigID = buffer[m_currentSlot].ConfigID };
            }
            
            buffer[m_currentSlot] = new ActiveSkillBufferData() { ConfigID = nodeConfig.SkillConfig.Id };
            
            // Raised after the buffer writes so listeners read the new assignment.
            EventBus.WithContext(m_target).Dispatch(CharacterEvents.ACTIVE_SKILLS_CHANGED);
        }
    }
}
