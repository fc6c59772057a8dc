/*
 * Scene component for one continent mesh on the world map. It links the continent's
 * ContinentConfig to its runtime ContinentData and turns pointer enter, exit and left-click into
 * EventBus events that carry the component itself. Setup must be called before use: it prepares
 * the animator, looks the data up by config in the WorldMapData singleton and sets up every
 * ZoneLogic found under this object. Pointer input is ignored while the data is missing or the
 * continent is locked.
 */
using Cinemachine;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.UI.WorldMap;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.WorldMap {
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshCollider))]
    public sealed class ContinentLogic : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler {
        //=========================================
        // Serialized members

        [SerializeField]
        private ContinentConfig m_config = default;

        /// <summary>
        /// Filled only by Setup and only when m_config is set; otherwise it stays null and every
        /// pointer handler returns early.
        /// </summary>
        private ContinentData m_data = default;

        [SerializeField]
        private Vector2 m_centerPoint = default;
        [SerializeField]
        private Transform m_cameraTarget = default;
        [SerializeField]
        private CinemachineVirtualCamera m_virtualCamera = default;

        [SerializeField]
        private Collider m_collider = default;

        [SerializeField]
        private ContinentAnimator m_animator = default;

        [SerializeField]
        private ZoneLogic[] m_zones = default;

        //=========================================
        // Private instance members

        private WorldMapViewType m_currentViewType;

        //=========================================
        // Public members

        public ContinentConfig Config => m_config;
        public ContinentData Data => m_data;
        public Transform CameraTarget => m_cameraTarget;
        public Vector2 CenterPoint => m_centerPoint;

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the bus from calling into a
        /// disabled or destroyed continent.
        /// </summary>
        private void OnEnable()
        {
            EventBus.AddListener<WorldMapViewType>(WorldMapUIEvents.VIEW_CHANGED, OnViewChanged);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<WorldMapViewType>(WorldMapUIEvents.VIEW_CHANGED, OnViewChanged);
        }

        private void OnViewChanged(WorldMapViewType viewType)
        {
            m_currentViewType = viewType;
            Refresh();
        }

        public void Setup()
        {
            m_animator.Setup();

            if (m_config != null)
            {
                m_data = Singleton<WorldMapData>.Instance.Continents[m_config];
            }

            // Replaces the serialized array with the ZoneLogic components on this object and its
            // children, so the inspector value is not kept.
            m_zones = GetComponentsInChildren<ZoneLogic>();
            foreach (var zone in m_zones)
            {
                zone.Setup();
            }

            Refresh();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Locked or unbound continents raise no hover events.
            if (m_data == null || m_data.IsUnlocked == false) return;

            Refresh();
            EventBus.Dispatch(WorldMapUIEvents.POINTER_ENTER_CONTINENT, this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (m_data == null || m_data.IsUnlocked == false) return;

            Refresh();
            EventBus.Dispatch(WorldMapUIEvents.POINTER_EXIT_CONTINENT, this);
        }

        private void Refresh()
        {
            var collider = m_data != null && m_data.IsUnlocked;
            m_collider.enabled = false;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Right and middle clicks are ignored before the lock check.
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (m_data == null || m_data.IsUnlocked == false) return;

            // Listeners receive this component, which gives them Config, Data, CameraTarget and
            // CenterPoint.
            EventBus.Dispatch(WorldMapUIEvents.POINTER_CLICK_CONTINENT, this);
        }
    }
}
