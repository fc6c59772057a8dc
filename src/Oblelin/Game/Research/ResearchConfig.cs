/*
 * Asset that describes one research project: its required points, money and items, its child
 * projects and its unlock requirements. InitializeEntity turns the asset into an ECS entity. The
 * entity is tagged for saving and as research, and gets a progress component that starts at 0 of
 * the required points. Unlock requirements are attached, and the entity gets a resource input
 * buffer with one entry per required item.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.Tooling;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Item;
using Oblelin.Game.Research.UnlockRequirement;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research
{
    [CreateAssetMenu(fileName = "ResearchConfig", menuName = "Oblelin/Config/Research")]
    public class ResearchConfig : EntityConfig
    {
        [SerializeField]
        private GeneralInfo m_generalInfo;
        [SerializeField]
        public GeneralInfo GeneralInfo => m_generalInfo;

        /// <summary>
        /// 需要的研究点
        /// </summary>
        [SerializeField]
        private int m_requiredResearchPoints;
        /// <summary>
        /// This value is copied into ResearchProgressComponent.Required when the entity is created,
        /// and research points are distributed up to it.
        /// </summary>
        public int RequiredResearchPoints => m_requiredResearchPoints;

        /// <summary>
        /// 需要的货币
        /// </summary>
        [SerializeField]
        private ulong m_requiredMoney;
        public ulong RequiredMoney => m_requiredMoney;

        /// <summary>
        /// 需要的道具
        /// </summary>
        [SerializeField]
        private ItemQuantity[] m_requiredItems;
        /// <summary>
        /// Read-only view of the serialized array. InitializeEntity turns each entry into a
        /// ResourceInput.
        /// </summary>
        public IReadOnlyCollection<ItemQuantity> RequiredItems => m_requiredItems;

        /// <summary>
        /// 子研究项目ID列表（解锁下游）
        /// </summary>
        [SerializeField, ReflectionHandle("ChildResearches")]
        private ResearchConfig[] m_childResearchConfigs;// 反射属性，用于自定义的Inspector
        public IReadOnlyCollection<ResearchConfig> ChildResearchConfigs => m_childResearchConfigs;

        [SerializeField]
        private UnlockRequirements m_unlockRequirements;
        public UnlockRequirements UnlockRequirements => m_unlockRequirements;

        /// <summary>
        /// 初始化ECS实体
        /// </summary>
        /// <param name="entity"></param>
        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            EntityManager.AddComponent<SaveEntityComponent>(entity);
            EntityManager.AddComponent<ResearchComponent>(entity);
            // Progress starts at 0, so a new project needs the full required points.
            EntityManager.AddComponentData(entity, new ResearchProgressComponent
            {
                Current = 0,
                Required = m_requiredResearchPoints
            });
            m_unlockRequirements.AttachRequirements(entity);

            // 添加研究需求的道具
            var buffer = EntityManager.AddBuffer<ResourceInput>(entity);
            // Each required item becomes one entry carrying its item ID, quantity and level. The
            // same item listed twice becomes two separate entries.
            foreach (var input in m_requiredItems)
            {
                buffer.Add(new ResourceInput
                {
                    Value = input.ItemID,
                    Amount = input.Quantity,
                    Level = input.Level
                });
            }
        }
    }
}
