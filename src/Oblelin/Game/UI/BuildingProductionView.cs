/*
 * Shows a production or research building's default and generated output, and refreshes those
 * numbers whenever the bound building raises a quality-changed event. The listener is added in
 * OnDataSet and removed in OnDataRelease with the same entity context, so the two calls must stay
 * paired.
 */
using System.Threading;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.Production;
using Oblelin.Game.Research;
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class BuildingProductionView : EntityViewUI
    {
        [SerializeField]
        private IntegerTextTarget m_baseProduction;
        [SerializeField]
        private IntegerTextTarget m_totalProduction;

        protected override bool IsValid(Entity data)
        {
            return base.IsValid(data) && (ECS.Has<ProductionBuildingComponent>(data) || ECS.Has<ScienceLabComponent>(data));
        }
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken = default)
        {
            // Both values are set instantly regardless of the instant flag.
            m_baseProduction.SetInstant(ProductionUtils.GetDefaultProductionOrResearch(Data));
            m_totalProduction.SetInstant(ProductionUtils.GetGeneratedProductionOrResearch(Data));
        }

        protected override void OnDataSet(Entity data)
        {
            base.OnDataSet(data);
            EventBus.WithContext(data).AddListener<int>(BuildingEvents.BUILDING_QUALITY_CHANGED, OnProductionChanged);
        }
        protected override void OnDataRelease(Entity data)
        {
            base.OnDataRelease(data);
            EventBus.WithContext(data).RemoveListener<int>(BuildingEvents.BUILDING_QUALITY_CHANGED, OnProductionChanged);
        }

        private void OnProductionChanged(int qualityChange)
        {
            // Skips the refresh when no entity is bound; the quality delta itself is unused
            // because both values are recomputed from scratch.
            if (HasData)
                Refresh(AnimationFactory.None, instant: true);
        }
    }
}
