/*
 * Fills a building panel from the entity in Data: the localized name and description from its
 * BuildingConfig, its quality value, and a staff list with one slot per job slot. Refresh does all
 * of this on each call. Each part is skipped when its UI reference is unassigned. The employed
 * count is worked out while the slots are being built, so the count text is only written after the
 * loop.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp;
using I2.Loc;
using System.Threading;
using TMPro;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class BuildingBasicInfoUI : EntityViewUI
    {
        [Header("building info")]
        [SerializeField] private Localize m_buildingTextLoc;
        [SerializeField] private Localize m_descriptionTextLoc;
        /// <summary>
        /// Optional text; the QualityComponent is only read from the entity when this is assigned.
        /// </summary>
        [SerializeField] private TMP_Text m_buildingQualityNumberText;
        
        [Header("staff group")]
        [SerializeField] private GameObject m_staffGroup;
        /// <summary>
        /// Holds one instance of m_staffSlotPrefab for each entry in the building's JobSlotData
        /// buffer.
        /// </summary>
        [SerializeField] private Engine.UI.ListView m_staffSlotList;
        [SerializeField] private BuildingStaffSlot m_staffSlotPrefab;
        [SerializeField] private TMP_Text m_staffAmountText;
        /// <summary>
        /// When this is unassigned, m_staffAmountText shows the current and maximum counts together
        /// instead of the current count alone.
        /// </summary>
        [SerializeField] private TMP_Text m_maxStaffAmountText;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            BuildingConfig buildingConfig = ECS.GetConfig<BuildingConfig>(Data);

            if (m_buildingTextLoc)
                m_buildingTextLoc.SetLocalizedString(buildingConfig.GeneralInfo.Name);

            if (m_descriptionTextLoc)
                m_descriptionTextLoc.SetLocalizedString(buildingConfig.GeneralInfo.Description);

            if (m_buildingQualityNumberText != null)
            {
                QualityComponent qualityComponent = ECS.Get<QualityComponent>(Data);
                m_buildingQualityNumberText.text = qualityComponent.Value.ToString();
            }

            // The whole staff section depends on m_staffGroup being assigned. If the entity has no
            // JobSlotData buffer, the list is not cleared and keeps whatever it showed before.
            if (m_staffGroup != null)
            {
                if (ECS.HasDynamicBuffer<JobSlotData>(Data))
                {
                    DynamicBuffer<JobSlotData> jobSlots = ECS.GetDynamicBuffer<JobSlotData>(Data);

                    // Clearing first stops repeated refreshes from piling up extra slots.
                    m_staffSlotList.Clear();

                    BuildingStaffSlot staffSlot = null;
                    
                    int currentEmployedStaffCount = 0;
                    
                    for (int i = 0; i < jobSlots.Length; ++i)
                    {
                        staffSlot = m_staffSlotList.Add(m_staffSlotPrefab);
                        // A slot whose companion entity does not exist is shown empty and is not
                        // counted as employed.
                        if (ECS.Exists(jobSlots[i].CompanionEntity))
                        {
                            staffSlot.Setup(jobSlots[i].CompanionEntity);
                            currentEmployedStaffCount++;
                        }
                        else
                            staffSlot.SetEmpty();
                    }

                    if (m_staffAmountText != null)
                    {
                        if (m_maxStaffAmountText != null)
                        {
                            m_staffAmountText.text = currentEmployedStaffCount.ToString();
                            m_maxStaffAmountText.text = jobSlots.Length.ToString();
                        }
                        else
                        {
                            // For example, 2 filled slots out of 3 gives "2/3".
                            m_staffAmountText.text = string.Format("{0}/{1}", currentEmployedStaffCount, jobSlots.Length);
                        }
                    }
                }
            }
        }
    }
}
