/*
 * Turns character events into red-dot highlights and saves some of them. A hire marks the employee
 * list entry for that visitor, and a non-passive skill learned by the player marks the skill list
 * with a skill pack. A level change of the player marks the skill tab with no context. New hires
 * carry NewEmployeeTagComponent: on load every tagged entity is marked again, and the tag is
 * removed when the highlight for that entity is about to deactivate. Learned skill nodes are saved
 * from the skill list's context set and rebuilt as packs on load.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.UI.Reddot;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building.Cantina;
using Oblelin.Game.UI.Production;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using static Game.Combat.Scripts.Skills.SkillTree.SkillNodeConfig;

namespace Oblelin.Game.UI.Reddot
{
    public class CharacterReddotHandler : ReddotHandlerBase, IReddotSaveHandler
    {
        /// <summary>
        /// Static, so all instances share one query for entities with NewEmployeeTagComponent,
        /// built by the factory passed in.
        /// </summary>
        private static EntityQueryWrapper m_newEmployeeQuery = new(() =>
        {
            var queryDesc = new EntityQueryDesc
            {
                All = new ComponentType[]
                {
                    ComponentType.ReadOnly<NewEmployeeTagComponent>(),
                }
            };
            return ECS.GetEntityQuery(queryDesc);
        });

        [SerializeField]
        [Header("character overview reddot")]
        [UITag]
        private string m_employeeListElementPath;

        [SerializeField]
        [UITag]
        private string m_characterSkillTabPath;

        [SerializeField]
        [UITag]
        private string m_charaSkillListPath;

        public void AddSaveData(ref ReddotSaveData data)
        {
            // The skill dots' contexts are the player's skill packs; their nodes are saved. When the
            // path has no context set, an empty list is written.
            var dots = new List<ConfigId>();
            if (ReddotManager.TryGetContextSet(m_charaSkillListPath, out var set))
            {
                foreach (var cache in set)
                {
                    // Contexts of any other type are skipped and not saved.
                    if (cache is CharacterSkillPack skillPack)
                    {
                        dots.Add(skillPack.SkillNode.Id);
                    }
                }
            }
            data.NewLearneActiveSkills = dots;
        }

        /// <summary>
        /// Restores skill dots first, then employee dots. Each saved node id is looked up, unknown
        /// ids are skipped, and the rest become packs bound to the current player entity, so the
        /// player must already exist. For example, three saved ids with one missing from the
        /// database reactivate two dots.
        /// </summary>
        public void LoadSaveData(in ReddotSaveData data)
        {

            var count = 0;
            var idList = data.NewLearneActiveSkills;
            if (idList != null && idList.Count > 0)
            {
                count = idList.Count;
                var player = GameData.Instance.PlayerEntity;
                for (int i = 0; i < count; i++)
                {
                    var config = ObjectDatabase.Instance.GetObject<SkillNodeConfig>(idList[i]);
                    if (config != null)
                    {
                        CharacterSkillPack pack = new(player, config);
                        ReddotManager.TrySetDotActivationByPath(m_charaSkillListPath, true, pack);
                    }
                }
            }

            // count is reused for the tagged-entity total; the array is a TempJob allocation and
            // is disposed after the loop.
            var query = m_newEmployeeQuery.Query;
            count = query.CalculateEntityCount();
            if (count > 0)
            {
                var array = query.ToEntityArray(Allocator.TempJob);
                for (int i = 0; i < count; i++)
                {
                    // Reuses the hire handler with DataLoad as the hire type, which that handler
                    // ignores, so a reloaded hire is marked the same way as a live one.
                    OnVisitorHired((array[i], VisitorHireType.DataLoad));
                }
                array.Dispose();
            }
        }

        /// <summary>
        /// Subscriptions are paired with OnDisable, so events raised while this handler is disabled
        /// set no highlight.
        /// </summary>
        protected override void OnEnable()
        {
            EventBus.AddListener<(Entity visitorEntity, VisitorHireType hireType)>(VisitorEvents.HIRE, OnVisitorHired);
            EventBus.AddListener<(Entity ownerEntity, SkillNodeConfig config)>(CharacterEvents.SKILL_LEARNED, OnCharacterLearnedSkill);
            EventBus.AddListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnCharacterLevelChanged);

            ReddotManager.BeforePathHighlightDeactivate += BeforePathHighlightDeactivate;
        }

        protected override void OnDisable()
        {
            EventBus.RemoveListener<(Entity visitorEntity, VisitorHireType hireType)>(VisitorEvents.HIRE, OnVisitorHired);
            EventBus.RemoveListener<(Entity ownerEntity, SkillNodeConfig config)>(CharacterEvents.SKILL_LEARNED, OnCharacterLearnedSkill);
            EventBus.RemoveListener<Entity>(CharacterEvents.LEVEL_CHANGED, OnCharacterLevelChanged);
            ReddotManager.BeforePathHighlightDeactivate -= BeforePathHighlightDeactivate;

        }


        private void OnVisitorHired((Entity visitorEntity, VisitorHireType hireType) eventData)
        {
            ReddotManager.TrySetDotActivationByPath(m_employeeListElementPath, true, eventData.visitorEntity);
        }

        private void OnCharacterLearnedSkill((Entity ownerEntity, SkillNodeConfig config) eventData)
        {
            if (GameData.Instance.PlayerEntity == eventData.ownerEntity)
            {
                // Passive skills never get a dot; only the player's active skills are marked.
                if (eventData.config.SkillConfig is BasePassiveSkillConfig)
                {
                    return;
                }
                var pack = new CharacterSkillPack(eventData.ownerEntity, eventData.config);
                ReddotManager.TrySetDotActivationByPath(m_charaSkillListPath, true, pack);
            }
        }

        private void OnCharacterLevelChanged(Entity CharacterEntity)
        {
            if (GameData.Instance.PlayerEntity == CharacterEntity)
            {
                ReddotManager.TrySetDotActivationByPathWithEmptyContext(m_characterSkillTabPath, true);
            }
        }

        /// <summary>
        /// Runs before a highlight goes off. For an employee-list dot, it finds the tagged entity
        /// whose hash code equals the context's and removes that entity's tag, so the hire is not
        /// marked again on the next load. When nothing matches, the loop ends with index equal to
        /// count and no tag is removed. Other paths are ignored.
        /// </summary>
        private void BeforePathHighlightDeactivate(string path, object context)
        {
            if (path == m_employeeListElementPath)
            {
                var query = m_newEmployeeQuery.Query;
                var hashedContext = context.GetHashCode();
                var count = query.CalculateEntityCount();
                if (count > 0)
                {
                    int index;
                    var array = query.ToEntityArray(Allocator.TempJob);
                    for (index = 0; index < count; index++)
                    {
                        var entity = array[index];
                        if (hashedContext == entity.GetHashCode())
                        {
                            break;
                        }
                    }
                    if (index != count)
                    {
                        ECS.Remove<NewEmployeeTagComponent>(array[index]);
                    }
                    array.Dispose();
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the public LoadSaveData.
        /// </summary>
        void IReddotSaveHandler.LoadSaveData(in ReddotSaveData data)
        {
            LoadSaveData(in data);
        }
    }
}
