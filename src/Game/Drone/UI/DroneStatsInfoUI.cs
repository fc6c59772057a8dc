/*
 * Creates a row for each non-combat and combat stat getter on the first refresh, then on every
 * refresh copies each getter's current value into its row. The listed layouts are rebuilt a frame
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Drone.UI
{
    public class DroneStatsInfoUI : MonoBehaviour
    {
        [SerializeField] private List<RectTransform> m_rebuilds;
        [SerializeField] private RectTransform m_nonCombatStatsParent;
        [SerializeField] private RectTransform m_combatStatsParent;
        [SerializeField] private DroneStatsInfoEntryUI m_entryPrefab;
        [SerializeField] private List<StatsGetterBase> m_nonCombatStats;
        [SerializeField] private List<StatsGetterBase> m_combatStats;

        private readonly List<(DroneStatsInfoEntryUI, StatsGetterBase)> m_entries = new List<(DroneStatsInfoEntryUI, StatsGetterBase)>();
        /// <summary>
        /// Ensures rows are instantiated only once; later refreshes only rewrite values, so getters
        /// added to the lists afterwards get no row.
        /// </summary>
        private bool m_initialized;

        public void Refresh()
        {
            if (m_initialized == false)
            {
                m_initialized = true;
                InternalSetup(m_nonCombatStats, m_nonCombatStatsParent);
                InternalSetup(m_combatStats, m_combatStatsParent);
            }

            m_entries.ForEach(pair => pair.Item1.Value = pair.Item2.StatsValue);

            // StartCoroutine needs this component's GameObject to be active at the time Refresh is
            // called.
            StartCoroutine(DelayRebuild());
        }

        private IEnumerator DelayRebuild()
        {
            // Waiting one frame means the forced rebuild runs after this frame's text changes.
            yield return null;

            m_rebuilds.ForEach(rectTransform => LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform));
        }

        private void InternalSetup(List<StatsGetterBase> stats, RectTransform parent)
        {
            stats.ForEach(
                statsGetter =>
                {
                    var entryUI = Instantiate(m_entryPrefab, parent);
                    // Only the name is set here, so the value shows a dash until the value pass in
                    // Refresh runs right after.
                    entryUI.Setup(statsGetter.StatsName);

                    // Rows are stored in list order: all non-combat stats first, then the combat
                    // stats.
                    m_entries.Add((entryUI, statsGetter));
                });
        }
    }
}
