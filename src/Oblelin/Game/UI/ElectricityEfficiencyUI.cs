/*
 * Energy widget for the loaded zone: balance, stored battery energy and fill fraction, plus flags
 * for efficiency, empty battery, how long the battery lasts and a positive balance. Energy
 * changes, bank changes and zone loads for the current zone schedule a redraw two frames later, on
 * a coroutine run by the UI manager. A new change restarts a pending redraw. Showing the widget
 * redraws at once when a zone exists, enabling it while shown redraws after one frame, and hiding
 * stops a pending redraw.
 */
using Oblelin.Game.Energy;
using UnityEngine;
using System;
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.Building;

namespace Oblelin.Game.UI
{
    public class ElectricityEfficiencyUI : UIWidget, IUIEnumEventProvider<ElectricityEfficiencyUI.ElectricityState>
    {
        /// <summary>
        /// [EnergyRate] &lt; 100 => Output Less Energy
        /// [EnergyRate] >= 100 => Output Just Enough Energy
        /// </summary>
        private const int EFFICIENT_TRESHOLD = 100;

        [SerializeField] private NumberTarget m_balanceText;
        [SerializeField] private NumberTarget m_batteryStorage;
        [SerializeField] private FloatBehaviour.DispatchList m_batteryFill;
        [SerializeField] private ElectricityNotificationManager m_notificationManager;

        /// <summary>
        /// Handle of the pending delayed redraw, set back to null when it finishes. It is kept so
        /// the next change can stop the earlier one.
        /// </summary>
        private Coroutine m_updateNextFrameCoroutine = null;

        private void OnEnergyChanged(ConfigId zone)
        {
            var isShowing = IsShowing;
            var zoneEvent = ZoneManager.Instance.CurrentZone;
            // Changes are ignored while hidden or when they concern a zone other than the loaded
            // one; OnBeforeShow brings the display up to date when it is shown again.
            if (isShowing && zoneEvent != null && zoneEvent.Id == zone)
            {
                if (m_updateNextFrameCoroutine != null)
                {
                    // The coroutine was started on the UI manager, so it has to be stopped through
                    // the same instance.
                    UIManager.Instance.StopCoroutine(m_updateNextFrameCoroutine);
                }
                m_updateNextFrameCoroutine = UIManager.Instance.StartCoroutine(UpdateNext2Frame());
            }
        }

        private IEnumerator UpdateNext2Frame()
        {
            // Wait for 2 frames for the energy to stablize. A load may have unloaded the zone
            // meanwhile, so the redraw, like OnBeforeShow's, needs a current zone.
            yield return null;
            yield return null;
            if (ZoneManager.Instance.CurrentZone != null)
            {
                UpdateUI();
            }
            m_updateNextFrameCoroutine = null;
        }

        private void UpdateUI()
        {
            // CurrentZone is dereferenced directly, so this must run only while a zone is loaded.
            var zone = ZoneManager.Instance.CurrentZone.Id;
            var sys = ECS.GetExistingSystem<EnergySystemGroup>();
            // The supply rate is scaled to a whole percentage and truncated. 0.999 becomes 99,
            // which is below the threshold of 100, so the widget is not Efficient.
            var rate = (int)(sys.GetZoneEnergySupplyRate(zone) * 100);
            var overview = sys.GetOverview(zone);

            // Efficient
            m_dispatcher.DispatchFlag(
                ElectricityState.Efficient, 
                rate >= EFFICIENT_TRESHOLD, 
                false
            );

            // Balance and Storage
            m_batteryStorage.Set(overview.StoredEnergy);
            // The fill fraction is stored over capacity, e.g. 30 of 120 gives 0.25. With no
            // capacity the fill is 0, so there is no division by zero.
            if (overview.StorageCapacity > 0)
            {
                m_batteryFill.Dispatch(
                    (float)overview.StoredEnergy / overview.StorageCapacity
                );
            }
            else
            {
                m_batteryFill.Dispatch(0f);
            }

            // Battery empty
            var isEmptyBattery = overview.StoredEnergy == 0;
            m_dispatcher.DispatchFlag(
                ElectricityState.Empty,
                isEmptyBattery,
                false
            );

            // Battery Estimation
            if (overview.TotalBalance >= 0)
            {
                // A balance of zero or more does not drain the battery, so it counts as lasting
                // more than three days and the other two estimates are cleared.
                m_dispatcher.DispatchFlag(
                    ElectricityState.MoreThan3Days,
                    true,
                    false
                );
                m_dispatcher.DispatchFlag(
                    ElectricityState.NotLast,
                    false,
                    false
                );
                m_dispatcher.DispatchFlag(
                    ElectricityState.Only3Days,
                    false,
                    false
                );
            }
            else
            {
                // Days left is stored energy over the daily deficit, rounded up: 250 stored with a balance of
                // -100 gives 3 days, so Only3Days is set. Only an empty battery gives 0 and sets NotLast.
                var estimatedDay = Mathf.CeilToInt((float)overview.StoredEnergy / Math.Abs(overview.TotalBalance));
                m_dispatcher.DispatchFlag(
                    ElectricityState.MoreThan3Days,
                    estimatedDay > 3,
                    false
                );
                m_dispatcher.DispatchFlag(
                    ElectricityState.Only3Days,
                    estimatedDay <= 3 && estimatedDay > 0,
                    false
                );
                m_dispatcher.DispatchFlag(
                    ElectricityState.NotLast,
                    estimatedDay == 0,
                    false
                );
            }

            // Balance
            var isPositive = overview.TotalBalance >= 0;
            m_balanceText.Set(overview.TotalBalance);
            // A zero balance counts as positive.
            m_dispatcher.DispatchFlag(
                ElectricityState.IsTotalPositive,
                isPositive,
                false
            );

            // Notify shortage
            if (m_notificationManager != null)
            {
                // The notification manager is optional; when assigned, it is refreshed for the
                // zone on every redraw.
                m_notificationManager.ShowNotifications(zone);
            }
        }

        private void OnEnable()
        {
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);

            EventBus.AddListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyChanged);
            EventBus.AddListener<ConfigId>(EnergyEvents.ON_ENERGY_BANK_CHANGED, OnEnergyChanged);
            if (IsShowing)
            {
                StartCoroutine(WaitForOnEnabled());
            }
        }

        private IEnumerator WaitForOnEnabled()
        {
            yield return null;
            UpdateUI();
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            EventBus.RemoveListener<ConfigId>(EnergyEvents.ON_ENERGY_CHANGED, OnEnergyChanged);
            EventBus.RemoveListener<ConfigId>(EnergyEvents.ON_ENERGY_BANK_CHANGED, OnEnergyChanged);
        }

        protected override void OnBeforeShow()
        {
            var zone = ZoneManager.Instance.CurrentZone;
            if (zone != null)
            {
                UpdateUI();
            }
        }

        protected override void BeforeHidden()
        {
            // Stops a pending delayed redraw so it does not draw while the widget is hidden.
            if (m_updateNextFrameCoroutine != null)
            {
                UIManager.Instance.StopCoroutine(m_updateNextFrameCoroutine);
            }
        }

        private void OnZoneLoaded(Zone zone)
        {
            // A zone load is treated as an energy change for that zone, so the same visibility and
            // current-zone checks apply.
            OnEnergyChanged(zone.Id);
        }

        /// <summary>
        /// Single-bit values, so each state can be dispatched on its own.
        /// </summary>
        [Flags]
        private enum ElectricityState
        {
            Efficient = 1,
            IsTotalPositive = 2,
            Empty = 4,
            NotLast = 8,
            Only3Days = 16,
            MoreThan3Days = 32,
        }
    }
}
