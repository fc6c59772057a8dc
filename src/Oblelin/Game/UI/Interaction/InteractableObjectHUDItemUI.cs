/*
 * Per-object HUD marker that turns an interactable's state into UI event flags and manages the
 * popups attached to it. Setup binds the target, picks either the normal or the building-console
 * indicator, then syncs the view state. After that, the owning HUD drives SetAlpha,
 * RefreshExecutableState, SetHover and OnViewStateChanged. Each change goes out through the linked
 * UIEventDispatcher as one of the State flags, which AdditionalEvents announces. Info, action and
 * tooltip popups are created on demand and tracked in fields that stay null while hidden, and
 * OnDisable hides all three.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using ElementUIMask = Oblelin.Engine.UI.UIEventMask;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Interactions;
using Game.General.Scripts.New_Interactions;
using UnityEngine;

namespace Oblelin.Game.UI.Interaction
{
    public class InteractableObjectHUDItemUI : MonoBehaviour, IUICustomEventProvider
    {
        [SerializeField]
        UIEventDispatcher m_dispatcher;

        [SerializeField, Header("normal object Indicator part")]
        UIWidget m_normalIndicatorGroup;
        [SerializeField]
        CanvasGroup m_canvasGroup;

        [SerializeField, Header("building console Indicator part")]
        UIWidget m_buildingConsoleGroup;
        [SerializeField]
        UnityEngine.UI.Image m_buildingTypeIcon;
        [SerializeField, Header("Object info")]
        InteractableObjectInfoUI m_objectInfoPrefab;
        [SerializeField]
        UIUtility.PositionSettings m_objectInfoPosition;

        [SerializeField]
        InteractableObjectConsoleInfoUI m_buildingConsoleInfoPrefab;
        [SerializeField]
        UIUtility.PositionSettings m_buildingConsoleInfoPosition;


        [SerializeField, Header("Action Info")]
        InteractableObjectActionUI m_actionInfoPrefab;
        [SerializeField]
        UIUtility.PositionSettings m_actionInfoPosition;

        [SerializeField, Header("Tooltip info")]
        UIWidget m_derelictTooltipPrefab;
        [SerializeField]
        UIUtility.PositionSettings m_objectTooltipPosition;

        /// <summary>
        /// Bound by Setup. SetAlpha and RefreshExecutableState read it without a null check, so
        /// they must only run after Setup.
        /// </summary>
        InteractableObject m_target;
        /// <summary>
        /// Popup instances that are null while their popup is hidden; the visibility methods use
        /// this to decide whether to create or release a popup.
        /// </summary>
        InteractableObjectInfoUI m_objectInfo;
        InteractableObjectConsoleInfoUI m_consoleInfo;
        InteractableObjectActionUI m_actionInfo;
        UIWidget m_objectTooltip;

        /// <summary>
        /// Parent for the pooled info and action popups, as passed to Setup.
        /// </summary>
        RectTransform m_infoTransform;
        // --------------------------------------------------------------------------
        // IUICustomEventProvider
        UIEventDispatcher IUIEventProvider.LinkedDispatcher { get { return m_dispatcher; }}

        /// <summary>
        /// Tells the event system about the State flags that this item dispatches.
        /// </summary>
        public System.Type AdditionalEvents => typeof(State);

        public void Setup(InteractableObject interactableObject, RectTransform infoTransform)
        {
            m_target = interactableObject;
            m_infoTransform = infoTransform;

            // A console type other than None selects the console indicator and its type icon from
            // GlobalUIConfig; every other target uses the normal indicator. Both groups switch
            // without animation.
            if (m_target.BuildingConsoleType != BuildingConsoleType.None)
            {
                m_normalIndicatorGroup.HideInstant();
                m_buildingConsoleGroup.ShowInstant();

                m_buildingTypeIcon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetBuildingConsoleIcon(m_target.BuildingConsoleType);
            }
            else
            {
                m_buildingConsoleGroup.HideInstant();
                m_normalIndicatorGroup.ShowInstant();
            }

            // Syncs the range, selection and executable flags right away, since otherwise the item
            // would show stale flags until the next view-state event.
            OnViewStateChanged(m_target.ViewState);
        }

        public void RefreshExecutableState()
        {
            var isInteractable = m_target.IsInteractable;
            var isExecutable = m_target.CanExecute;

            // The normal indicator needs the target to be both interactable and executable, while
            // the console indicator only checks CanExecute. For example, a console with
            // IsInteractable false but CanExecute true still reports executable.
            if (m_normalIndicatorGroup.IsShowing)
            {
                m_dispatcher.Dispatch((ElementUIMask)State.TargetExecutable, isInteractable && isExecutable);
            }
            else
            {
                var isConsoleExecutable = m_target.CanExecute;
                m_dispatcher.Dispatch((ElementUIMask)State.TargetExecutable, isConsoleExecutable);
            }
        }
        /// <summary>
        /// Releases every popup when the item is disabled, so no popup outlives its marker.
        /// </summary>
        private void OnDisable()
        {
            SetObjectInfoVisibility(false);
            SetActionInfoVisibility(false);
            SetObjectTooltipVisiblity(false);
        }
        public void OnViewStateChanged(InteractionViewState viewState)
        {
            // Refreshed first so the executable flag is current before the range and selection
            // flags change.
            RefreshExecutableState();

            // At most one of InActiveRange and Selected ends up true, and Selected clears
            // InActiveRange. View states not listed here dispatch nothing and leave both flags as
            // they were.
            switch (viewState)
            {
                case InteractionViewState.OutOfRange:
                    {
                        m_dispatcher.Dispatch((ElementUIMask)State.InteractableInActiveRange, false);
                        m_dispatcher.Dispatch((ElementUIMask)State.InteractableSelected, false);
                    }
                    break;
                case InteractionViewState.InRange:
                    {
                        m_dispatcher.Dispatch((ElementUIMask)State.InteractableInActiveRange, true);
                        m_dispatcher.Dispatch((ElementUIMask)State.InteractableSelected, false);
                    }
                    break;
                case InteractionViewState.Selected:
                    {
                        m_dispatcher.Dispatch((ElementUIMask)State.InteractableInActiveRange, false);
                        m_dispatcher.Dispatch((ElementUIMask)State.InteractableSelected, true);
                    }
                    break;
            }
        }
        public void SetHover(bool enabled)
        {
            if (enabled)
            {
                // The executable flag is refreshed only when hover starts, so hover styling reads
                // a current value; ending hover just clears the hover flag.
                RefreshExecutableState();
            }
            m_dispatcher.Dispatch((ElementUIMask)State.HoverInteractable, enabled);
        }
        public void SetObjectInfoVisibility(bool visibility)
        {
            // Popups are only ever created once a target is bound, so with no target there is
            // nothing to create or release.
            if (m_target == null)
            {
                return;
            }

            // The popup kind follows InteractionType, not the BuildingConsoleType that Setup uses.
            // An existing popup is kept, so repeated show calls create nothing new.
            if (m_target.InteractionType != InteractionType.Console)
            {
                if (visibility && m_objectInfo == null)
                {
                    m_objectInfo = MonoSingleton<UIPool>.Instance.Get(m_objectInfoPrefab, m_infoTransform);

                    UIPosition.SetUIAnchor(m_objectInfo.gameObject, transform as RectTransform, m_objectInfoPosition);
                    m_objectInfo.Setup(m_target);
                }
            }
            else
            {
                if (visibility && m_consoleInfo == null)
                {
                    m_consoleInfo = MonoSingleton<UIPool>.Instance.Get(m_buildingConsoleInfoPrefab, m_infoTransform);

                    UIPosition.SetUIAnchor(m_consoleInfo.gameObject, transform as RectTransform, m_buildingConsoleInfoPosition);
                    m_consoleInfo.Setup(m_target);
                }
            }

            // Hiding releases whichever popup exists, whatever the target's current type, and
            // clears the field so the next show fetches a fresh pooled instance.
            if (!visibility)
            {
                if (m_consoleInfo != null)
                {
                    MonoSingleton<UIPool>.Instance.Store(m_consoleInfo);
                    m_consoleInfo = null;
                }
                if (m_objectInfo != null)
                {
                    MonoSingleton<UIPool>.Instance.Store(m_objectInfo);
                    m_objectInfo = null;
                }
            }
        }
        public void SetActionInfoVisibility(bool visibility)
        {
            // Show creates the action popup once, anchors it to this item and plays its show; the
            // call does nothing if a popup is already up or no target is bound.
            if (visibility)
            {
                if (m_actionInfo == null && m_target != null)
                {
                    m_actionInfo = MonoSingleton<UIPool>.Instance.Get(m_actionInfoPrefab, m_infoTransform);

                    UIPosition.SetUIAnchor(m_actionInfo.gameObject, transform as RectTransform, m_actionInfoPosition);
                    m_actionInfo.Setup(m_target);
                    m_actionInfo.Show();
                }
            }
            else 
            {
                // Hide runs before the popup goes back to the pool.
                if (m_actionInfo != null)
                {
                    m_actionInfo.Hide();
                    MonoSingleton<UIPool>.Instance.Store(m_actionInfo, false);
                    m_actionInfo = null; 
                }
            }
        } 
        public void SetObjectTooltipVisiblity(bool visibility)
        {
            // Only derelict targets get a tooltip. For any other target, or with no target, an
            // existing tooltip is still closed, so one opened earlier does not stay up.
            if (DoesTargetNeedTooltip())
            {
                if (visibility)
                {
                    if (m_objectTooltip == null && m_target != null) 
                    {
                        if (m_target.InteractionType == InteractionType.Derelict)
                        {
                            // The tooltip manager owns the tooltip and keys it by this item, which
                            // is why closing goes through UITooltipManager.Hide(this) and not the
                            // pool. Its content is the DerelictBuildingConfig stored in
                            // ObjectDatabase under the target's ConfigId.
                            m_objectTooltip = UITooltipManager.Show(this, m_derelictTooltipPrefab, transform as RectTransform, UIUtility.UIOffsetType.Top, UIUtility.GetPivot(UIUtility.UIOffsetType.Bottom));
                            m_objectTooltip.ISetup(SingletonScriptableObject<Engine.Database.ObjectDatabase>.Instance.GetObject<Game.BaseCamp.DerelictBuildingConfig>(m_target.ConfigId));

                            UIPosition.SetUIAnchor(m_objectTooltip.gameObject, transform as RectTransform, m_objectTooltipPosition);
                        }
                    }
                }
                else
                {
                    if (m_objectTooltip != null)
                    {
                        UITooltipManager.Hide(this);
                        m_objectTooltip = null;
                    }
                } 
            }
            else
            {
                if (m_objectTooltip != null)
                {
                    UITooltipManager.Hide(this);
                    m_objectTooltip = null;
                }
            } 
        }

        bool DoesTargetNeedTooltip()
        {
            if (m_target != null)
            {
                if (m_target.InteractionType == InteractionType.Derelict)
                    return true;
            }

            return false;
        }

        public void SetAlpha(float alpha)
        {
            // Console targets become fully transparent while they are not interactable, and all
            // other targets keep the given alpha. For example, SetAlpha(0.6f) gives 0 on a
            // non-interactable console and 0.6 on a derelict.
            alpha = m_target.InteractionType == InteractionType.Console ? m_target.IsInteractable ? alpha : 0f : alpha;
            m_canvasGroup.alpha = alpha;
        }

        /// <summary>
        /// Each value is a single distinct bit, cast to UIEventMask when dispatched, and every
        /// dispatch call sets one flag.
        /// </summary>
        enum State
        {
            TargetExecutable = 524288,
            HoverInteractable = 1048576,
            InteractableInActiveRange = 2097152,
            InteractableSelected = 4194304,
        }
    }
}
