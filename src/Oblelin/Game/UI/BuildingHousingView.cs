/*
 * Shows current and maximum tenant counts for a housing building, reading both from HousingHelper,
 * and shows 0 and 0 for entities without HousingComponent.
 */
using System.Threading;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using UnityEngine;
using Unity.Entities;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.UI
{
    public class BuildingHousingView : EntityViewUI
    {
        [SerializeField]
        private bool m_selfDisable;
        [SerializeField]
        private NumberTarget m_currentTenant;
        [SerializeField]
        private NumberTarget m_maxTenant;
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            bool active = false;
            
            if (ECS.Has<HousingComponent>(Data))
            {
                HousingHelper.GetCurrentState(Data, out int currentTenant, out int maxTenant);
                // Active only when the building can hold at least one tenant; a house with 0
                // capacity hides itself under self-disable even though the component is present.
                active = maxTenant > 0;
                m_currentTenant.Set(currentTenant);
                m_maxTenant.Set(maxTenant);
            }
            else
            {
                m_currentTenant.Set(0);
                m_maxTenant.Set(0);
            }
            
            if (m_selfDisable)
                gameObject.SetActive(active);
        }
    }
}
