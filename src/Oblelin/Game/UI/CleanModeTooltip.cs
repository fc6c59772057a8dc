/*
 * Tooltip for cleanup mode. Each LateUpdate it asks for the cleanup cost of the current selection.
 * Only when the selected rectangle changes does it dispatch area, resource and cost flags and
 * write the cost into a localization parameter. The cost is compared with the player's current
 * action points.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.General.Building;
using Oblelin.Game.Input;
using System;
using UnityEngine;
using UnityEngine.UI;
using Oblelin.Game.ActionPoint;

namespace Oblelin.Game.UI
{
    public class CleanModeTooltip: UIWidget, IUICustomEventProvider
    {
        private enum State
        {
            InsideSelectedArea = 1 << 20,
            HasResource = 1 << 21,
            Expensive = 1 << 22,
            Insufficient = 1 << 23,
        }

        public Type AdditionalEvents => typeof(State);

        [SerializeField]
        private HorizontalLayoutGroup m_layoutGroup;

        [SerializeField]
        private ControlTipUI m_controlTip;

        [SerializeField]
        private I2.Loc.LocalizationParamsManager m_cost;
        /// <summary>
        /// The last area shown. Null means nothing has been shown yet since the tooltip was
        /// enabled.
        /// </summary>
        private RectInt? m_previous; 

        private void OnEnable()
        {
            // Resetting this makes the first LateUpdate after enabling always run Setup.
            m_previous = null;
            m_controlTip.SetInputBinding(InputManager.BasePlanning.PlaceBuilding);
        }

        private void LateUpdate()
        {
            BuildModeHelper.GetCleanupCost(
                out RectInt selectedCleanArea,
                out var isInside,
                out var enities,
                out var cost
            );
            // While the area stays the same, changes in action points alone do not update the
            // flags.
            if (!m_previous.HasValue || !m_previous.Value.Equals(selectedCleanArea))
            {
                m_previous = selectedCleanArea;
                Setup(isInside, enities.Count > 0, cost, Singleton<ActionPointManager>.Instance.CurrentActionPoints);
            }
        }

        public void Setup(bool insideSelectedArea, bool hasResource, uint cost, uint remaining)
        {
            m_dispatcher.Dispatch((UIEventMask)State.InsideSelectedArea, insideSelectedArea);
            m_dispatcher.Dispatch((UIEventMask)State.HasResource, hasResource);
            // Uses integer halving. With 9 points remaining, the threshold is 4, so a cost of 5
            // counts as expensive but not insufficient.
            m_dispatcher.Dispatch((UIEventMask)State.Expensive, cost > remaining / 2);
            m_dispatcher.Dispatch((UIEventMask)State.Insufficient, cost > remaining);
            m_cost.SetParameterValue("VALUE", cost.ToString());
        }
    }
}
