/*
 * Tooltip for a hovered building entity. It passes the entity to child views and turns on a
 * quality group only for configs listed in the inspector. It also turns on a special-effect group
 * for housing buildings. SetDestroyMode reads the same bound entity, so data must be set before it
 * is called. When it is enabled, it warns if the building's production is running or queued, or if
 * the building houses tenants.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;
using Oblelin.Game.Production;
using Unity.Collections;
using Oblelin.Game.BaseCamp;

namespace Oblelin.Game.UI
{
    public class BuildingHoverTooltip : DataWidget<Entity>
    {
        /// <summary>
        /// Child views that each receive the hovered entity.
        /// </summary>
        [SerializeField]
        private DataReceiver<Entity>[] m_views;

        /// <summary>
        /// Building configs for which the quality group is shown. Anything not listed hides it.
        /// </summary>
        [SerializeField]
        private BuildingConfig[] m_qualityFilter;

        [SerializeField]
        private GameObject m_qualityGroup;

        [SerializeField]
        private GameObject m_specialEffectGroup;

        [SerializeField]
        private LabelView m_warningLabel;

        [SerializeField]
        private I2.Loc.LocalizedString m_productionWarning;

        [SerializeField]
        private I2.Loc.LocalizedString m_housingWarning;

        protected override void OnDataSet(Entity data)
        {
            m_views.Setup(data);
            BuildingConfig config = data.GetConfig<BuildingConfig>();

            bool active = false;
            // A linear search by config reference. The group is shown on the first match.
            for (int i = 0; i < m_qualityFilter.Length; i++)
            {
                if (config == m_qualityFilter[i])
                {
                    active = true;
                    break;
                }
            }
            m_qualityGroup.SetActive(active);
            m_specialEffectGroup.SetActive(HasSpecialEffect());
        }

        protected override void OnDataRelease(Entity data) { }

        /// <summary>
        /// Housing is the only case that counts as a special effect.
        /// </summary>
        private bool HasSpecialEffect()
        {
            return Data.Has<HousingComponent>();
        }

        /// <summary>
        /// Disabling always hides the warning. Enabling re-checks the entity and shows the warning
        /// only if one of the cases below applies.
        /// </summary>
        public void SetDestroyMode(bool enabled)
        {
            if (!enabled)
            {
                m_warningLabel.gameObject.SetActive(false);
                return;
            }

            bool feedback = false;
            // Production is checked first, so a building that has both production and housing
            // never gets the housing warning.
            if (Data.Has<ProductionBuildingComponent>())
            {
                bool isActive = false;
                // A child counts as busy if it has active production or any queued entry that
                // still exists. The break only leaves the queue loop, and scanning of the other
                // children continues.
                foreach (Entity child in Data.GetDynamicBuffer<ChildEntityGroup>())
                {
                    if (child.Has<ActiveProductionComponent>())
                    {
                        isActive = true;
                    }
                    else if (child.HasDynamicBuffer<QueuedProduction>())
                    {
                        foreach (var queuedProduction in child.GetDynamicBuffer<QueuedProduction>())
                        {
                            if (queuedProduction.Value.Exists())
                            {
                                isActive = true;
                                break;
                            }
                        }
                    }
                }
                if (isActive)
                {
                    m_warningLabel.Setup(m_productionWarning);
                    feedback = true;
                }
            }
            else if (Data.Has<HousingComponent>())
            {
                // Only the tenant count is used. Any positive number of tenants triggers the
                // housing warning.
                HousingHelper.GetCurrentState(Data, out int tenantCount, out _ );
                if (tenantCount > 0)
                {
                    m_warningLabel.Setup(m_housingWarning);
                    feedback = true;
                }
            }
            m_warningLabel.gameObject.SetActive(feedback);
        }
    }
}
