/*
 * Pops up short notifications showing how stored energy and total balance changed since the
 * previous call for a zone. ShowNotifications compares the zone's overview with a saved snapshot
 * and sets the delta text. It also dispatches a flag telling the UI whether the change is an
 * increase and starts a show-wait-hide sequence for each changed value. Each sequence cancels and
 * waits out the previous one of the same kind before showing again.
 */
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Oblelin.Engine;
using System;
using System.Threading.Tasks;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ElectricityNotificationManager : MonoBehaviour, IUIEnumEventProvider<ElectricityNotificationManager.ElectricityNotificationChange>
    {
        /// <summary>
        /// Flag values dispatched through the UI event dispatcher; the bool sent with them tells
        /// whether the delta was positive.
        /// </summary>
        [Flags]
        private enum ElectricityNotificationChange
        {
            StorageIncrease = 1 << 0,
            BalanceIncrease = 1 << 2,
        }

        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private UIWidget m_storageWiget;
        [SerializeField] private UIWidget m_balanceWidget;
        [SerializeField] private NumberTarget m_storageText;
        [SerializeField] private NumberTarget m_balanceText;

        [SerializeField] private float m_showTime = 0.5f;

        public UIEventDispatcher LinkedDispatcher { get => m_dispatcher; }

        /// <summary>
        /// Start as the empty scope so the first show has something to cancel.
        /// </summary>
        private IUIProcess m_balanceProcess = UICancellationScope.Empty;
        private IUIProcess m_storageProcess = UICancellationScope.Empty;
        private EnergyOverview m_overview;
        private ConfigId m_zoneId;
        private bool m_hasZone;

        private EnergyOverview GetOverview(ConfigId zoneId)
        {
            var system = ECS.GetExistingSystem<EnergySystemGroup>();

            return system.GetOverview(zoneId);
        }

        public void ShowNotifications(ConfigId zoneId)
        {
            var current = GetOverview(zoneId);
            // On a zone switch the snapshot is replaced by the new zone's values, so the deltas
            // come out zero and nothing is shown for the switch itself.
            if (m_hasZone && !Equals(m_zoneId, zoneId))
            {
                m_overview = current;
            }
            m_zoneId = zoneId;
            m_hasZone = true;
            // Deltas are taken against the snapshot from the previous call for the same zone; on the
            // first call this is a default overview, so the full values appear as changes.
            int storageDelta = current.StoredEnergy - m_overview.StoredEnergy;
            int balanceDelta = current.TotalBalance - m_overview.TotalBalance;

            // E.g. stored energy going from 100 to 130 sets 30 and dispatches the flag as true; a
            // drop to 70 sets -30 and false.
            if (storageDelta != 0)
            {
                // The sequence is not awaited, so this method returns while the widget is still
                // animating.
                ShowStorage().UnityDebugCatch();

                m_storageText.Set(storageDelta);

                m_dispatcher.DispatchFlag(ElectricityNotificationChange.StorageIncrease, storageDelta > 0);
            }

            if (balanceDelta != 0)
            {
                ShowBalance().UnityDebugCatch();
                m_dispatcher.DispatchFlag(ElectricityNotificationChange.BalanceIncrease, balanceDelta > 0);
                m_balanceText.Set(balanceDelta);
            }

            m_overview = current;
        }

        /// <summary>
        /// The new scope is stored before waiting on the old one, so a call arriving meanwhile
        /// cancels this sequence rather than the older one.
        /// </summary>
        private async Task ShowBalance()
        {
            using (var scope = new UICancellationScope())
            {
                var last = m_balanceProcess;
                m_balanceProcess = scope;
                await last.CancelWait();

                await m_balanceWidget.Show(scope.Token);
                await UITaskUtils.SecondsDelay(m_showTime, scope.Token);
                await m_balanceWidget.Hide(scope.Token);
            }
        }

        private async Task ShowStorage()
        {
            using (var scope = new UICancellationScope())
            {
                var last = m_storageProcess;
                m_storageProcess = scope;
                await last.CancelWait();

                await m_storageWiget.Show(scope.Token);
                await UITaskUtils.SecondsDelay(m_showTime, scope.Token);
                await m_storageWiget.Hide(scope.Token);
            }
        }
    }
}
