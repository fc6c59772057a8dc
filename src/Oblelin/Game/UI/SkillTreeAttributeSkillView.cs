/*
 * Fills a fixed canvas of skill slots and connecting lines with the skill tree rooted at the
 * selected attribute, taking the tree from the player's config for player characters and from the
 * visitor generator config otherwise. Refresh stores the attribute index, finds the matching root
 * node and installs its nodes breadth first. Each node's grid position is mapped to a slot index;
 * slots left unused are hidden and their lines cleared. Frame groups then collect the skill packs
 * of their listed slots. The whole tree is rebuilt whenever the entity's attributes or active
 * skills change.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.Combat.UI.Skills;
using Game.Character.Scripts;
using Sirenix.OdinInspector;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI
{
    public class SkillTreeAttributeSkillView : DataWidget<Entity>
    {
        [SerializeField] 
        private int m_skillTreeRows = 3;
        [SerializeField] 
        private SkillTreeCanvasElement[] m_skillTreeCanvasElements;
        [SerializeField] 
        private SkillTreeFrameGroup[] m_skillTreeFrameGroups;

        [System.Serializable]
        private struct SkillTreeCanvasElement
        {
            public SkillTreeItemButton SkillSlot;
            public SkillTreeLine[]     SkillTreeLines;
        }

        [System.Serializable]
        private struct SkillTreeFrameGroup
        {
            public SkillTreeAPSkillFrame SkillFrame;
            /// <summary>
            /// Slot indices whose skill packs this frame shows; indices outside the canvas array
            /// are skipped.
            /// </summary>
            public int[] SkillSlotIdx;
        }

        /// <summary>
        /// Kept so a rebuild triggered by an event redraws the same attribute's tree.
        /// </summary>
        private int m_selectedAttributeIdx;

        /// <summary>
        /// Re-runs Setup with the current entity before redrawing the stored attribute.
        /// </summary>
        private void OnSkillStatusChanged()
        {
            Setup(Data);
            Refresh(m_selectedAttributeIdx);
        }
        
        protected override void OnDataSet(Entity entity)
        {
            EventBus.WithContext(entity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnSkillStatusChanged);
            EventBus.WithContext(entity).AddListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnSkillStatusChanged);
        }
        
        protected override void OnDataRelease(Entity entity)
        {
            EventBus.WithContext(entity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnSkillStatusChanged);
            EventBus.WithContext(entity).RemoveListener(CharacterEvents.ACTIVE_SKILLS_CHANGED, OnSkillStatusChanged);
        }

        private SkillTreeConfig GetSkillTreeConfig()
        {
            if (ECS.EntityManager.HasComponent<PlayerCharacterComponent>(Data))
            {
                PlayerConfig pConfig = ECS.GetConfig<PlayerEntityConfig>(Data).PlayerConfig;
                return pConfig.SkillTreeConfig;
            }

            return SingletonScriptableObject<VisitorGeneratorConfig>.Instance.SkillTreeConfig;
        }
        
        public void Refresh(int selectedAttributeIdx, bool instant = false)
        {
            m_selectedAttributeIdx = selectedAttributeIdx;
            UpdateSkillTreeView(instant);
        }

        private void UpdateSkillTreeView(bool instant = false)
        {
            IReadOnlyList<SkillTreeNodeConfig>  rootSkills = GetSkillTreeConfig().RootNodes;
            bool found = false;
            foreach (SkillTreeNodeConfig root in rootSkills)
            {
                if ((int)root.Attribute == m_selectedAttributeIdx)
                {
                    InstallSkills(root, instant);
                    found = true;
                    break;
                }
            }

            // With no root for the selected attribute, every slot is hidden and every line is
            // hidden.
            if (!found)
            {
                for (int i = 0; i < m_skillTreeCanvasElements.Length; i++)
                {
                    m_skillTreeCanvasElements[i].SkillSlot.gameObject.SetActive(false);
                    foreach (SkillTreeLine line in m_skillTreeCanvasElements[i].SkillTreeLines)
                    {
                        line.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Walks the tree breadth first from the root. Each node gets a slot and a
        /// CharacterSkillPack, and the slot's lines are set up with that pack and the instant flag.
        /// </summary>
        private void InstallSkills(SkillTreeNodeConfig root, bool instant = false)
        {
            Queue<SkillTreeNodeConfig> horizontalQueue = new Queue<SkillTreeNodeConfig>();
           List<int> installedSlots = new List<int>();
            
            horizontalQueue.Enqueue(root);
            
            while (horizontalQueue.Count > 0)
            {
                SkillTreeNodeConfig node = horizontalQueue.Dequeue();

                foreach (SkillTreeNodeConfig childNode in node.ChildSkillNodeConfigs)
                {
                    horizontalQueue.Enqueue(childNode);
                }

                int idx = GetCanvasTreeSlot(node.Position);
                // Positions that map outside the canvas fall back to slot 0, so several nodes can
                // share it and the last one written wins.
                if (idx < 0 || idx >= m_skillTreeCanvasElements.Length)
                {
                    idx = 0;
                }

                CharacterSkillPack characterSkillPack = new CharacterSkillPack(Data, node);
                
                m_skillTreeCanvasElements[idx].SkillSlot.gameObject.SetActive(true);
                m_skillTreeCanvasElements[idx].SkillSlot.Setup(characterSkillPack);
                installedSlots.Add(idx);
                foreach (SkillTreeLine line in m_skillTreeCanvasElements[idx].SkillTreeLines)
                {
                    line.Setup((characterSkillPack, instant));
                }
            }

            // Runs before unused slots are hidden, so a group reads whatever pack each listed slot
            // currently holds, including one left from an earlier tree.
            foreach (SkillTreeFrameGroup group in m_skillTreeFrameGroups)
            {
                List<CharacterSkillPack> characterSkillPacks = new List<CharacterSkillPack>();
                foreach (var idx in group.SkillSlotIdx)
                {
                    if (idx < m_skillTreeCanvasElements.Length && idx >= 0)
                    {
                        characterSkillPacks.Add(m_skillTreeCanvasElements[idx].SkillSlot.Data);
                    }
                }
                group.SkillFrame.Setup(characterSkillPacks);
            }

            for (int i = 0; i < m_skillTreeCanvasElements.Length; i++)
            {
                // Slots not filled by this tree are hidden and their lines cleared instantly.
                if (!installedSlots.Contains(i))
                {
                    m_skillTreeCanvasElements[i].SkillSlot.gameObject.SetActive(false);
                    foreach (SkillTreeLine line in m_skillTreeCanvasElements[i].SkillTreeLines)
                    {
                        line.IClear(true, AnimationFactory.None);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a node's grid position to a slot index. Column 1 maps to slot 0 and column 6 to
        /// slot 13; other columns use (x - 2) * rows + y, so with 3 rows, x 3 and y 2 give 5.
        /// </summary>
        private int GetCanvasTreeSlot(Vector2 nodePosition)
        {
            int x = (int)nodePosition.x;
            int y = (int)nodePosition.y;

            if (x == 1)
            {
                return 0;
            }
            
            if (x == 6)
            {
                return 13;
            }
            
            return (x - 2) * m_skillTreeRows + y;
        }
    }
}
