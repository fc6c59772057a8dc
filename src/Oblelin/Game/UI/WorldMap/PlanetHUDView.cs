using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.WorldMap;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    /// <summary>
    /// Widget with the information of a portal planet. It has the data of the numbers of POI of every visible continent.
    /// </summary>
    [DefaultExecutionOrder(10)]
    public class PlanetHUDView : UIWidget, IUIEventListener
    {
        [SerializeField] private ContinentSummary m_continentSummaryPrefab;

        /// <summary>
        /// Created instances of ContinentSummary
        /// </summary>
        private List<ContinentSummary> m_continentSummaryInstances = new();

        // Called only once
        protected override void OnMonoAwake()
        {
            base.OnMonoAwake();
            
            // Subscribe to the show UI event
            m_dispatcher.Register(this, (UIEventMask)UIEvent.Show);
        }

        // Called only once
        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();
            
            // Unsubscribe to the show UI event
            m_dispatcher.Release(this);
        }
        
        /// <summary>
        /// Events caught on our ActionUI
        /// </summary>
        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default)
        {
            // Show UI event, ignore all other UIEvents
            if (evtData.Is(UIEvent.Show))
            {
                // Show all ContinentSummaryInstances
                for (int i = 0; i <  m_continentSummaryInstances.Count; i++)
                {
                    // Each summary's visibility change joins the caller's process, so the show or
                    // hide waits for all of them.
                    process.Add(m_continentSummaryInstances[i].SetVisibility(evtData.Enable, evtData.Instant, cancellationToken));
                }
            }
        }
        
        /// <summary>
        /// When this UI is shown, we are going to fill it with the ContinentSummary UIs. This is done as we want the order of the Continents defined by the Inspector
        /// </summary>
        private void OnEnable()
        {
            //for every continent in the world map, we are going to create an instance of the ContinentSummary with the correct data in case the continent is unlocked.
            foreach (var continentDataPair in Singleton<WorldMapData>.Instance.Continents)
            {
                // If the continent is locked, ignore
                if (!continentDataPair.Value.IsUnlocked) continue;
                
                // If is unlocked, create a summary
                var continentSummary = MonoSingleton<UIPool>.Instance.Get(m_continentSummaryPrefab, transform);
                // The iteration order of Continents sets the order the summaries are created in
                // under this transform.
                continentSummary.Setup(continentDataPair.Value);
                m_continentSummaryInstances.Add(continentSummary);
                
                // Show the continent
                continentSummary.HideInstant();
                // Hiding instantly first makes the show play from a hidden state even when the
                // pooled item was left visible.
                continentSummary.Show();
            }
        }
        
        /// <summary>
        /// Instances are stored back in the pool before hiding, and OnEnable builds a fresh set on
        /// the next show.
        /// </summary>
        protected override void BeforeHidden()
        {
            base.BeforeHidden();
            
            // Store all instances in the UIPool
            for (int i = 0; i < m_continentSummaryInstances.Count; i++)
            {
                // Every instance goes back to the shared UIPool rather than being destroyed.
                MonoSingleton<UIPool>.Instance.Store(m_continentSummaryInstances[i], true);
            }
            // Cleared so the next OnEnable starts from an empty list and does not keep references
            // to pooled items.
            m_continentSummaryInstances.Clear();
        }
    }
}
