/*
 * Plays a glow animation on an item once the expedition lootbox animation has finished. While the
 * object is enabled it listens on the EventBus for that event. When the event fires, it picks the
 * full glow trigger if the linked UI dispatcher's state has IsConcealed active, and the simple
 * glow trigger otherwise.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Game.CrewExpedition;
using UnityEngine;

public class CrewExpeditionItemGlowUI : MonoBehaviour
{
    // constants ------------------------------------------------------------------------------------------------------

    private static readonly int m_animatorTriggerStartGlow = Animator.StringToHash("StartGlow");
    private static readonly int m_animatorTriggerStartSimpleGlow = Animator.StringToHash("StartSimpleGlow");

    // variables ------------------------------------------------------------------------------------------------------

    [SerializeField] private Animator m_animator;
    [SerializeField] private UIEventDispatcher m_linkedDispatcher;
    

    // member functions -----------------------------------------------------------------------------------------------

    private void OnDisable()
    {
        // Removing the listener here pairs with adding it in OnEnable, so a disabled object gets
        // no more callbacks and a re-enabled one is not registered twice.
        EventBus.RemoveListener(CrewExpeditionEvents.ON_EXPEDITION_LOOTBOX_ANIMATION_FINISHED,
            StartGlowAnimation);
    }

    private void OnEnable()
    {
        EventBus.AddListener(CrewExpeditionEvents.ON_EXPEDITION_LOOTBOX_ANIMATION_FINISHED,
            StartGlowAnimation);
    }

    private void StartGlowAnimation()
    {
        // With no dispatcher linked, nothing plays at all, not even the simple glow.
        if (m_linkedDispatcher == null)
        {
            return;
        }
        
        if (m_linkedDispatcher.State.IsActive(UIEvent.IsConcealed))
        {
            m_animator.SetTrigger(m_animatorTriggerStartGlow);
        }
        else
        {
            m_animator.SetTrigger(m_animatorTriggerStartSimpleGlow);
        }
    }
}
