/*
 * Shows a level-up widget for a crew member and sets its animator's LevelUp flag once the
 * expedition success animation has finished. Setup first clears the flag, then either shows the
 * widget or hides it instantly. The flag is raised later by the EventBus callback, which is
 * subscribed only while the object is enabled.
 */
using System.Threading;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Game.CrewExpedition;
using UnityEngine;

public class CrewExpeditionMemberLevelupUI : UIWidget, ISetupable<bool>
{
    // constants ------------------------------------------------------------------------------------------------------

    private static readonly int m_animBoolLevelUp = Animator.StringToHash("LevelUp");


    // variables ------------------------------------------------------------------------------------------------------

    [SerializeField] private Animator m_animtor;

    // member functions -----------------------------------------------------------------------------------------------

    public void Setup(bool shouldLevelUp)
    {
        // Clearing the flag first means a reused widget does not start in the level-up state left
        // over from an earlier setup.
        m_animtor.SetBool(m_animBoolLevelUp, false);

        if (shouldLevelUp)
        {
            Show(default(CancellationToken));
        }
        else
        {
            HideInstant();
        }
    }

    private void OnEnable()
    {
        EventBus.AddListener(
            e: CrewExpeditionEvents.ON_EXPEDITION_SUCCESS_ANIMATION_FINISHED,
            listener: OnExpeditionSuccessMissionFinished);
    }

    private void OnDisable()
    {
        EventBus.RemoveListener(
            e: CrewExpeditionEvents.ON_EXPEDITION_SUCCESS_ANIMATION_FINISHED,
            listener: OnExpeditionSuccessMissionFinished);
    }

    private void OnExpeditionSuccessMissionFinished()
    {
        // This sets the bool and does not fire a trigger, so it stays raised until the next Setup
        // clears it.
        m_animtor.SetBool(m_animBoolLevelUp, true);
    }
}
