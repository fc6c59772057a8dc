/*
 * Shows a hover tooltip by raising the selected notification after the global hover delay. Ending
 * the hover or disabling the object cancels any pending delay and raises the unselected
 * notification.
 */
namespace Game.General.Scripts.New_Interactions
{
    using System.Collections;
    using Oblelin.Engine;
    using Oblelin.Game.UI;
    using Oblelin.PPSelection;
    using UnityEngine;

    public class InteractionTooltipSelectableObject : SelectableObject
    {
        private Coroutine m_coroutine;

        protected override void OnDisable()
        {
            base.OnDisable();
            ResetTriggerTooltip();
            InvokeOnUnselected();
        }

        public override void HoverStarted()
        {
            // Stopping the earlier coroutine first means repeated hover starts restart the delay
            // instead of stacking selections.
            ResetTriggerTooltip();
            m_coroutine = StartCoroutine(TriggerTooltip());
        }

        public override void HoverEnded()
        {
            ResetTriggerTooltip();
            InvokeOnUnselected();
        }

        private IEnumerator TriggerTooltip()
        {
            yield return new WaitForSeconds(GlobalUIConfig.Instance.TooltipHoverDelay);
            InvokeOnSelected();
        }

        private void ResetTriggerTooltip()
        {
            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
            }
        }
    }
}
