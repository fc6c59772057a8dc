/*
 * Base planning state for placing foundations. On enter it subscribes to foundation selection,
 * switches the cursor to build mode and hooks right-click, and OnLeave undoes each of these after
 * dispatching STOP_BUILDING. Each selected config is forwarded as FoundationEvents.START_BUILDING,
 * and right-click switches back to Normal.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Building;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using UnityEngine.InputSystem;


public class FoundationPlacementState : BasePlanningBaseState
{
    public override void OnEnter()
    {
        base.OnEnter();
        EventBus.AddListener<FoundationConfig>(BuildingEvents.FOUNDATION_SELECTED, SetFoundation);
        MonoSingleton<CursorUI>.Instance.SetState(CursorUI.CursorState.BuildMode, true);

        // Paired with the removal in OnLeave; entering again without leaving would register the
        // handler a second time.
        InputManager.UI.RightClick.performed += OnRightClick;
    }

    private void SetFoundation(FoundationConfig config)
    {
        EventBus.Dispatch(FoundationEvents.START_BUILDING, config);
    }

    public override void OnLeave()
    {
        base.OnLeave();
        EventBus.Dispatch(FoundationEvents.STOP_BUILDING);
        EventBus.RemoveListener<FoundationConfig>(BuildingEvents.FOUNDATION_SELECTED, SetFoundation);
        MonoSingleton<CursorUI>.Instance.SetState(CursorUI.CursorState.BuildMode, false);

        InputManager.UI.RightClick.performed -= OnRightClick;
    }

    public override void OnUpdate(float deltaTime)
    {
        base.OnUpdate(deltaTime);
    }

    private void OnRightClick(InputAction.CallbackContext callback)
    {
        EventBus.Dispatch(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal);
    }
}
