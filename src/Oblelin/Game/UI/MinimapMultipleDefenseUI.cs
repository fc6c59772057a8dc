/*
 * Lists one marker per defense point of a multiple-defense objective and plays a rate-limited ping
 * when a point is hit. Setup rebuilds the list from the config, a point's marker is removed when
 * its damageable dies, and damage reports from the view items reach OnDefensePointDamaged, gated
 * by a timer that Update counts down.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.AI;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MinimapMultipleDefenseUI : MonoBehaviour
    {
        [SerializeField] private MinimapUI m_minimap = default;
        [SerializeField] private MinimapMarkerUI m_defenseMarkerPrefab = default;

        [SerializeField] private ListView m_container = default;

        /// <summary>
        /// Keyed by damageable so OnDeath can find the marker created for it.
        /// </summary>
        private Dictionary<BaseDamageable, MinimapMarkerUI> m_markers = new Dictionary<BaseDamageable, MinimapMarkerUI>();
        
        [SerializeField] private AK.Wwise.Event m_pingingSfx = default;
        [SerializeField] private float m_pingingSfxCooldown = 1;
        
        /// <summary>
        /// Counts down every frame and may go negative; a ping plays only at or below zero.
        /// </summary>
        private float m_currentSfxCooldown = 0;
        
        public void Setup(MultipleDefenseMissionObjectiveData data, MultipleDefenseMissionObjectiveConfig config)
        {
            m_container.Clear();
            m_markers.Clear();

            foreach (var defense in config.DefensePointConfigs)
            {
                // Defense points without a BaseDamageable get neither a marker nor a death
                // subscription.
                if (defense.HqDamagerReceiver.TryGetMonoComponent(out BaseDamageable hqDamager))
                {
                    hqDamager.DeathOfEvent += OnDeath;
                    
                    var marker = m_container.Add<MinimapMarkerUI>(m_defenseMarkerPrefab);
                    m_markers.Add(hqDamager, marker);
                    marker.Setup(hqDamager.transform.position);
                    marker.ISetup(hqDamager);
                }
            }

            m_currentSfxCooldown = 0;
        }

        private void OnDisable()
        {
            m_container.Clear();
            m_markers.Clear();
        }

        private void OnDeath(BaseDamageable damageable)
        {
            // Unsubscribes first so each death is handled once; a damageable with no marker is
            // only detached.
            damageable.DeathOfEvent -= OnDeath;
            
            if (m_markers.TryGetValue(damageable, out var marker))
            {
                m_container.Remove(marker);
                m_markers.Remove(damageable);
            }
        }

        private void Update()
        {
            m_currentSfxCooldown -= Time.deltaTime;
        }

        /// <summary>
        /// With a cooldown of 1, a hit 0.3 s after a ping is silent, while a hit 1.2 s after it
        /// plays.
        /// </summary>
        public void OnDefensePointDamaged()
        {
            if (m_currentSfxCooldown <= 0)
            {
                m_currentSfxCooldown = m_pingingSfxCooldown;
                m_pingingSfx.Post(gameObject);
            }
        }
    }
}
