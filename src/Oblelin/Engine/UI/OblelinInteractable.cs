/*
 * Base for components whose interactable state combines their own flag with the enclosing
 * CanvasGroups, and which publish that combined state as the Interactable event on a
 * UIEventDispatcher. Setting Interactable or a CanvasGroup change recomputes it, dispatches it
 * while enabled and calls OnInteractableChanged; OnEnable republishes it instantly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    public class OblelinInteractable : UIBehaviour, IUIBuiltinEventProvider, IUIEventProvider
    {
        [SerializeField]
        protected UIEventDispatcher m_dispatcher;
        [SerializeField]
        private bool m_interactable = true;

        /// <summary>
        /// Result of the last CanvasGroup walk; it starts true, so groups allow interaction until
        /// OnCanvasGroupChanged finds otherwise.
        /// </summary>
        private bool m_groupsAllowInteraction = true;
        /// <summary>
        /// Reused buffer for GetComponents, so the walk does not allocate a new list each time.
        /// </summary>
        private readonly List<CanvasGroup> m_canvasGroupCache = new List<CanvasGroup>();

        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        public bool Interactable
        {
            get
            {
                return m_interactable;
            }
            set
            {
                m_interactable = value;
                UpdateInteractableState();
            }
        }
        public virtual UIEvent BuiltInEvents => UIEvent.Interactable;
        public System.Type AdditionalEvents => null;


        protected override void Awake()
        {
            // Falls back to the dispatcher on this GameObject when none is assigned in the
            // inspector. Without one, dispatches are skipped.
            if (m_dispatcher == null)
            {
                m_dispatcher = GetComponent<UIEventDispatcher>();
            }
            if (m_dispatcher == null)
            {
                Debug.LogError("No dispatcher set in " + name, this);
            }
        }

        protected override void OnEnable()
        {
            if (m_dispatcher != null)
            {
                m_dispatcher.Dispatch(UIEvent.Interactable, m_interactable && m_groupsAllowInteraction, instant: true);
            }
        }

        /// <summary>
        /// Hook for subclasses, called after every recompute, even when the combined state did not
        /// change.
        /// </summary>
        protected virtual void OnInteractableChanged()
        {
        }
        /// <summary>
        /// Walks from this transform up through its parents; any non-interactable group makes the
        /// result false, and the walk stops after a level that has either a non-interactable group
        /// or one with ignoreParentGroups. Disabled groups count as well. It dispatches only when
        /// the result changes.
        /// </summary>
        protected override void OnCanvasGroupChanged()
        {
            bool newValue = true;
            for (Transform parent = transform; parent != null; parent = parent.parent)
            {
                parent.GetComponents(m_canvasGroupCache);
                bool shouldBreak = false;
                for (int i = 0; i < m_canvasGroupCache.Count; i++)
                {
                    if (!m_canvasGroupCache[i].interactable)
                    {
                        newValue = false;
                        shouldBreak = true;
                    }

                    if (m_canvasGroupCache[i].ignoreParentGroups)
                        shouldBreak = true;
                }
                if (shouldBreak)
                    break;
            }

            if (newValue != m_groupsAllowInteraction)
            {
                m_groupsAllowInteraction = newValue;
                UpdateInteractableState();
            }
        }

        /// <summary>
        /// Dispatches without the instant flag, so the change can animate; OnInteractableChanged
        /// runs even when disabled or without a dispatcher.
        /// </summary>
        private void UpdateInteractableState()
        {
            var newState = m_interactable && m_groupsAllowInteraction;
            if (m_dispatcher != null && enabled)
            {
                m_dispatcher.Dispatch(UIEvent.Interactable, newState);
            }
            OnInteractableChanged();
        }
    }
}
