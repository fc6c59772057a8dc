/*
 * Drives one clickable zone mesh on the world map. Setup fetches the renderer, collider and
 * animator, binds the ZoneData that WorldMapData holds for this config, and sets the locked and
 * hidden animator state instantly. While enabled it follows lock-state events for its zone. Its
 * pointer handlers forward hover and left click to the world map UI bus, and the view methods
 * toggle the collider and animator.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Oblelin.Engine;
using Oblelin.Engine.Events;

namespace Oblelin.Game.WorldMap
{
    /// <summary>
    /// Unity adds these components when the script is added, so the GetComponent calls in Setup
    /// find them.
    /// </summary>
    [RequireComponent(typeof(ZoneLogicAnimator))]
    [RequireComponent(typeof(Collider))]
    [RequireComponent(typeof(MeshRenderer))]
    public class ZoneLogic : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField]
        private ZoneConfig m_config;
        private ZoneData m_data;

        [SerializeField]
        private Renderer m_renderer;
        [SerializeField]
        private Collider m_collider;
        [SerializeField]
        private ZoneLogicAnimator m_zoneLogicAnimator;
        [SerializeField]
        private Vector2 m_centerPoint;
        private bool m_hidden;

        public ZoneLogicAnimator Animator => m_zoneLogicAnimator;
        public Vector2 CenterPoint => m_centerPoint;

        public ZoneConfig Config => m_config;

        public ZoneData Data => m_data;
        
        public void Setup()
        {
            m_renderer = GetComponent<MeshRenderer>();
            m_collider = GetComponent<Collider>();
            m_zoneLogicAnimator = GetComponent<ZoneLogicAnimator>();
            m_zoneLogicAnimator.Setup();
            // With no config m_data stays null, and the SetLocked line below then shows the zone
            // as locked.
            if (m_config != null)
            {
                m_data = WorldMapData.Instance.GetZone(m_config);
            }

            // The zone shows as locked unless its data exists, is unlocked and has been seen.
            // instant skips the transition so the first frame is already right.
            m_zoneLogicAnimator.SetLocked(m_data == null || !m_data.IsUnlocked || !m_data.WasSeen, true);
            m_zoneLogicAnimator.SetHidden(m_hidden, true);
        }

        private void OnEnable()
        {
            // Listening starts on enable, possibly before Setup has bound m_data.
            EventBus.AddListener<(ZoneData, bool)>(WorldMapEvents.ZONE_LOCK_STATE_CHANGED, OnZoneLockStateChanged);
        }
        private void OnDisable()
        {
            EventBus.RemoveListener<(ZoneData, bool)>(WorldMapEvents.ZONE_LOCK_STATE_CHANGED, OnZoneLockStateChanged);
        }

        private void OnZoneLockStateChanged((ZoneData, bool) evt)
        {
            if (evt.Item1 == m_data)
            {
                // Uses the event's new unlocked value rather than reading the zone again, animated
                // rather than instant. Unseen zones stay locked either way.
                m_zoneLogicAnimator.SetLocked(!evt.Item2 || !m_data.WasSeen, false);
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            // Hover is ignored while no data is bound.
            if (m_data != null)
            {
                EventBus.Dispatch(WorldMapUIEvents.POINTER_ENTER_ZONE, this);
                m_zoneLogicAnimator.SetHighlight(true, false);
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (m_data != null)
            {
                EventBus.Dispatch(WorldMapUIEvents.POINTER_EXIT_ZONE, this);
                m_zoneLogicAnimator.SetHighlight(false, false);
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            // Only left clicks count. Unlike hover, a click is raised even when m_data is null.
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            EventBus.Dispatch(WorldMapUIEvents.POINTER_CLICK_ZONE, this);
        }

        public void SetPlanetView(bool value)
        {
            // The collider, and with it pointer input, is enabled only for unlocked, seen zones,
            // whatever value is passed; value only drives the animator.
            bool validZone = m_data != null && m_data.IsUnlocked && m_data.WasSeen;
            m_collider.enabled = validZone;
            m_zoneLogicAnimator.SetPlanetView(value, false);
        }

        public void SetVisible(bool value, bool instant)
        {
            // The animator parameter is Hidden, so visibility is inverted.
            m_zoneLogicAnimator.SetHidden(!value, instant);
        }
    }
}
