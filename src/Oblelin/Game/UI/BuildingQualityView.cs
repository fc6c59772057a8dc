/*
 * Breaks a building's quality down into its base value, the rounded bonus from employees in its
 * job slots, and the current total. While an entity is bound it listens to that building's
 * quality-changed event, so the breakdown refreshes with animation whenever quality changes.
 * OnDataSet and OnDataRelease add and remove the listener with the same entity context and must
 * stay paired.
 */
using System.Threading;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class BuildingQualityView : EntityViewUI
    {
        [SerializeField]
        private IntegerTextTarget m_qualityValue;
        [SerializeField]
        private TextTarget m_baseValue;
        [SerializeField]
        private TextTarget m_employeeAdded;
        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) && ECS.Has<QualityComponent>(data)  && ECS.Has<DefaultQualityComponent>(data);
        }
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken = default)
        {
            BuildingConfig config = ECS.GetConfig<BuildingConfig>(Data);
            int qualityValue = ECS.Get<QualityComponent>(Data).Value; 

            if (ECS.Has<DefaultQualityComponent>(Data))
                m_baseValue.Set(ECS.Get<DefaultQualityComponent>(Data).Value);
            else
            {
                m_baseValue.Set(0);
                Debug.LogError($"Building entity {Data} does not have {nameof(DefaultQualityComponent)} component ?", this);
            }

            if (ECS.HasDynamicBuffer<JobSlotData>(Data))
            {
                var slots = ECS.GetDynamicBuffer<JobSlotData>(Data);
                // The float employee bonus is rounded to the nearest integer for display, e.g. 2.6
                // shows 3.
                m_employeeAdded.Set(Mathf.RoundToInt(BuildingQualityUtils.GetEmployeeBonuses(slots, config)));
            }
            else
                m_employeeAdded.Set(0);
            
            // Only the total receives the process and instant flag, so it is the only value here
            // that can animate.
            m_qualityValue.Set(qualityValue, process, instant);
        }
        
        protected override void OnDataSet(Entity data)
        {
            base.OnDataSet(data);
            EventBus.WithContext(data).AddListener<int>(BuildingEvents.BUILDING_QUALITY_CHANGED, OnQualityChanged);
        }
        protected override void OnDataRelease(Entity data)
        {
            base.OnDataRelease(data);
            EventBus.WithContext(data).RemoveListener<int>(BuildingEvents.BUILDING_QUALITY_CHANGED, OnQualityChanged);
        }

        private void OnQualityChanged(int qualityChange)
        {
            // Passes instant false so the total animates towards the new quality; the received
            // delta is not used.
            if (HasData)
                Refresh(AnimationFactory.None, instant: false);
        }
    }
}
