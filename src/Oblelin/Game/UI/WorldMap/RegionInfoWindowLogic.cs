/*
 * Fills a region panel from a ZoneData, slides a biome-selection window open and closed with one
 * reusable DOTween sequence, and announces the chosen biome on the event bus. The sequence's start
 * and end callbacks keep the open flag, which decides whether a terraform click plays forward or
 * backward; disabling the object rewinds and discards the sequence.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.WorldMap;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    public class RegionInfoWindowLogic : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_nameText;
        [SerializeField] private TMP_Text m_regionBiomeTypeText;
        [SerializeField] private TMP_Text m_descriptionText;
        [SerializeField] private RectTransform m_selectBiomeWindow;
        [SerializeField] private float m_animationDuration;
        /// <summary>
        /// Set by the end callback, and cleared by the start callback and on disable.
        /// </summary>
        private bool m_biomesOpened;
        private Sequence m_sequence;
        private ZoneData m_targetRegion;

        public void Setup(ZoneData region)
        {
            m_targetRegion = region;
            m_nameText.text = region.Config.Name;
            m_regionBiomeTypeText.text = region.Config.Biome.ToString();
            m_descriptionText.text = region.Config.Description;
        }
        public void OnTerraformButtonClicked()
        {
            // Clicks during a running slide are ignored so they cannot reverse it midway.
            if (m_sequence != null && m_sequence.IsPlaying())
            {
                return;
            }
            if (m_biomesOpened)
            {
                m_sequence.PlayBackwards();
                return;
            }

            if (m_sequence == null)
            {
                m_sequence = DOTween.Sequence();
                m_sequence.AppendCallback(OnSequenceStart);
                // Moves the window along local x by its sizeDelta.x; for example, 300 moves it 300
                // units.
                m_sequence.Append(m_selectBiomeWindow.DOBlendableLocalMoveBy(new Vector3(m_selectBiomeWindow.sizeDelta.x, 0, 0), m_animationDuration));
                m_sequence.AppendCallback(OnSequenceEnd);
                // With auto-kill off, the finished sequence stays alive so it can be played
                // backwards and forwards again.
                m_sequence.SetAutoKill(false);
            }
            m_sequence.PlayForward();
        }

        public void HideBiomes()
        {
            if (m_sequence != null && m_biomesOpened)
            {
                m_sequence.PlayBackwards();
            }
        }

        private void OnSequenceStart()
        {
            m_biomesOpened = false;
        }

        private void OnSequenceEnd()
        {
            m_biomesOpened = true;
        }

        private void OnDisable()
        {
            // Rewinding before the kill puts the window back at the start position; the sequence is
            // rebuilt on the next click.
            m_sequence.Rewind();
            m_sequence.Kill();
            m_sequence = null;
            m_biomesOpened = false;
        }

        public void OnDesertBiomeSelected()
        {
            // Sends the region stored by Setup together with the chosen biome as one tuple; before
            // Setup runs, the region is null.
            EventBus.Dispatch(WorldMapUIEvents.BIOME_SELECTED, (m_targetRegion, Game.WorldMap.BiomeType.Desert));
        }

        public void OnJungleBiomeSelected()
        {
            EventBus.Dispatch(WorldMapUIEvents.BIOME_SELECTED, (m_targetRegion, Game.WorldMap.BiomeType.Jungle));
        }
    }
}
