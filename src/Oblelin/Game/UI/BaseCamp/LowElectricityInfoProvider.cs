/*
 * Shows one notification when the current zone's energy supply rate is at or below m_lowRate.
 * Awake builds the single pack and its context. Energy and energy-bank change events call
 * RefreshInfo directly, with no deferral.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Energy;
using Oblelin.Game.Localization;
using Oblelin.Game.Visitor.Needs;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.BaseCamp
{
    public class LowElectricityInfoProvider : BaseOverviewInfoProvider
    {
        [SerializeField]
        private LocalizationStringParmPack m_locPack;

        [SerializeField]
        private float m_lowRate = 0.2f;

        private OverviewNotificationEntryPack m_pack;
        private readonly object m_context = new object();

        public override void RefreshInfo()
        {
            m_currentValidPack.Clear();

            var hashSet = new HashSet<object>();
            var system = ECS.GetExistingSystem<EnergySystemGroup>();
            // With no current zone, the pack list has already been cleared, but the method returns
            // before NotifyRefresh is called.
            if (Singleton<ZoneManager>.Instance.CurrentZone == null)
            {
                return;
            }
            if (system.GetZoneEnergySupplyRate(Singleton<ZoneManager>.Instance.CurrentZone.Id) <= m_lowRate)
            {
                m_currentValidPack.Add(m_pack);
            }
            else
            {
                // When supply is adequate, the pack's context goes into the set passed as the
                // second argument, with an empty pack list.
                hashSet.Add(m_pack.Context);
            }

            NotifyRefresh(m_currentValidPack, hashSet);
        }

        private void Awake()
        {
            var entry = new OverviewNotificationEntry(InfoLevel, m_locPack);
            m_pack = new OverviewNotificationEntryPack(entry, m_context);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            EventBus.AddListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyStatusChanged);
            EventBus.AddListener<ConfigId>(EnergyEvents.ON_ENERGY_BANK_CHANGED, OnEnergyStatusChanged);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyStatusChanged);
            EventBus.RemoveListener<ConfigId>(EnergyEvents.ON_ENERGY_BANK_CHANGED, OnEnergyStatusChanged);
        }

        private void OnEnergyStatusChanged(ConfigId configId)
        {
            RefreshInfo();
        }
    }
}
