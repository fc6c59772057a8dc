/*
 * Adds one mud overlay widget to a list each time a charger's mud-shake starts. Each widget plays
 * its show transition and is then hidden instantly. The whole list is cleared when a redeploy pod
 * spawns. Disabling cancels any show still running, through a shared cancellation token.
 */
using System.Threading.Tasks;
using System.Threading;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat;
using Oblelin.Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI {
    public class HudMudManagerUI : UIWidget {
        [SerializeField] private UIWidget m_hudMudPrefab;
        [SerializeField] private ListView m_containerList;

        private CancellationTokenSource m_storeImmediateToken = new CancellationTokenSource();

        private void OnEnable() {
            m_storeImmediateToken = new CancellationTokenSource();
            m_containerList.Clear();
            EventBus.AddListener<GameObject>(ChargerMudEvents.SHAKE_MUD_START, OnMudStart);
            EventBus.AddListener(MissionEvent.SPAWN_REDEPLOY_POD, ClearMud);
        }

        private void OnDisable() {
            if (m_storeImmediateToken != null) {
                // Cancelling ends any pending Show awaits. A new source replaces the disposed one,
                // so the field never holds a disposed token.
                m_storeImmediateToken.Cancel();
                m_storeImmediateToken.Dispose();
                m_storeImmediateToken = new CancellationTokenSource();
            }

            EventBus.RemoveListener<GameObject>(ChargerMudEvents.SHAKE_MUD_START, OnMudStart);
            EventBus.RemoveListener(MissionEvent.SPAWN_REDEPLOY_POD, ClearMud);
        }

        private void OnMudStart(GameObject chargerGo) {
            var hudMudWidget = m_containerList.Add<UIWidget>(m_hudMudPrefab);
            // The task is not awaited, so several mud widgets can animate at the same time.
            ShowMud(hudMudWidget);
        }

        private async Task ShowMud(UIWidget hudMudWidget) {
            await hudMudWidget.Show(m_storeImmediateToken.Token);
            hudMudWidget.HideInstant();
        }

        private void ClearMud() {
            m_containerList.Clear();
        }
    }
}
