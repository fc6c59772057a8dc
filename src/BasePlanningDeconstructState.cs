/*
 * Deconstruction mode of base planning. It dispatches START on the event bus when entered and STOP
 * when left. It switches back to the normal state when the Back input fires.
 */
using Oblelin.Game.BaseCamp.BasePlanning.Deconstruction;
using Oblelin.Game.Input;
using UnityEngine;
using Oblelin.Engine.Events;
using Oblelin.Engine;
using Oblelin.Game.BaseCamp;

public class BasePlanningDeconstructState : BasePlanningBaseState
{
    private const float TOOLTIP_LAST_TIME = 2f;

    public override void OnEnter()
    {
        base.OnEnter();

        EventBus.Dispatch(DeconstructionEvents.START);
    }

    public override void OnLeave()
    {
        base.OnLeave();

        EventBus.Dispatch(DeconstructionEvents.STOP);
    }

    public override void OnUpdate(float deltaTime)
    {
        // The base update keeps the mouse grid position current.
        base.OnUpdate(deltaTime);

        if(InputManager.BasePlanning.Back.triggered)
        {
            // Back to normal state
            EventBus.Dispatch(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal);
        }
    }
}
