/*
 * A modal window listing a building's rooms. Setup resets every tenant row, then walks the
 * building's child entities. It fills one row per room and counts beds and occupied beds for the
 * two totals. The close button's listener is tied to the component being enabled.
 */
using System.Collections.Generic;
using Oblelin.Engine.UI;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class DormitoryUI : UIModalWindow
    {
#pragma warning disable CS0649

        [SerializeField]
        private IntegerTextTarget m_tenantNumberText = default;

        [SerializeField]
        private IntegerTextTarget m_bedCountNumberText = default;

        [SerializeField]
        private List<TenantUI> m_tenantUIList = new List<TenantUI>();

        [SerializeField]
        private EntityViewDispatcher m_buildingHeader = default;

        [SerializeField]
        private OblelinButton m_closeButton = default;

#pragma warning restore CS0649

        private Entity m_building;

        public void Setup(Entity building)
        {
            // Resetting first means that rows beyond the building's room count stay shown as
            // empty.
            Clear();

            m_building = building;
            m_buildingHeader.Setup(m_building);
            DynamicBuffer<ChildEntityGroup> m_roomBuffer = ECS.GetDynamicBuffer<ChildEntityGroup>(building);

            int tenantIndex = 0;
            int tenantCount = 0;
            int bedCount = 0;

            // Children without a RoomComponent are skipped and use no row. For three rooms with
            // one tenant, the totals read 1 tenant and 3 beds, and the rows are numbered 1 to 3.
            for (int i = 0; i < m_roomBuffer.Length; i++)
            {
                Entity subEntity = m_roomBuffer[i];
                if (ECS.Has<RoomComponent>(subEntity))
                {
                    bedCount++;

                    TenantUI tenantUI = m_tenantUIList[tenantIndex];
                    tenantUI.Setup(subEntity);

                    if (ECS.Has<TenantComponent>(subEntity))
                    {
                        tenantCount++;
                    }

                    tenantUI.SetIndex(tenantIndex + 1);
                    tenantIndex++;
                }
            }

            m_tenantNumberText.SetInstant(tenantCount);
            m_bedCountNumberText.SetInstant(bedCount);
        }

        private void Clear()
        {
            for (int i = 0; i < m_tenantUIList.Count; i++)
            {
                m_tenantUIList[i].SetupEmpty();
            }
        }

        private void OnEnable()
        {
            m_closeButton.OnClick.AddListener(RemoveWinodw);
        }

        private void OnDisable()
        {
            m_closeButton.OnClick.RemoveListener(RemoveWinodw);
        }
    }
}
