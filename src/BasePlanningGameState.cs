/*
 * Runs the base-planning game mode as one state of the outer game state machine, and holds its own
 * nested state machine of planning sub-states. The nested machine and the scan effect object are
 * built on the first OnEnter and reused on every later entry. OnEnter opens the build-mode UI,
 * sends a switch request for Normal, changes the roofless camera if the player is inside a
 * building, adds the preview aura and turns outlines on. OnLeave resets the nested machine to
 * Normal and undoes the camera, aura and outline changes. OnUpdate passes each tick to the nested
 * machine.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp;
using Knife.HDRPOutline.Core;
using Oblelin.Engine.Events;

public class BasePlanningGameState : FiniteState
{
    private FiniteStateMachine<BasePlanningState, FiniteState> m_basePlanningStateMachine;
    private PeaScanControl m_peaScanControl;

    #region override functions
    public override void OnEnter()
    {
        // Built once per state object, so later entries reuse the same sub-state instances along
        // with any fields they kept.
        if (m_basePlanningStateMachine == null)
        {
            m_basePlanningStateMachine = new FiniteStateMachine<BasePlanningState, FiniteState>(BasePlanningState.Normal,
                new BasePlanningNormalState());

            m_basePlanningStateMachine.RegisterState(BasePlanningState.BuildingPlacement,
                new BuildingPlacementState());

            m_basePlanningStateMachine.RegisterState(BasePlanningState.FoundationPlacement,
                new FoundationPlacementState());

            m_basePlanningStateMachine.RegisterState(BasePlanningState.Deconstruction,
                new BasePlanningDeconstructState());

            m_basePlanningStateMachine.RegisterState(BasePlanningState.ExteriorModulePlacement, 
                new ExteriorModulePlacementState());
            
            m_basePlanningStateMachine.RegisterState(BasePlanningState.Cleanup, 
                new Game.BaseCamp.BasePlanning.Scripts.ResourceCleanup.BasePlanningCleanupState());
            
            m_basePlanningStateMachine.RegisterState(BasePlanningState.BuildingRelocate, 
                new Game.BaseCamp.BasePlanning.Scripts.BaseRelocate.RelocateBuildingState());
        }
        
        EventBus.Dispatch(UIEvents.OPEN_BUILDMODE);
        EventBus.Dispatch(FiniteStateEvents<BasePlanningState>.SWITCH, BasePlanningState.Normal);
        
        // OnLeave checks the same flag and calls SwithTo, so entering and leaving pair up only if
        // the flag has the same value at both moments.
        if (MonoSingleton<RooflessCameraManager>.Instance.IsPlayerInsideBuilding)
        {
            MonoSingleton<RooflessCameraManager>.Instance.SwithFrom();
        }
        
        // Instantiated once and not destroyed in OnLeave, so re-entering keeps the existing
        // instance.
        if (m_peaScanControl == null)
        {
            m_peaScanControl = UnityEngine.Object.Instantiate(
                SingletonScriptableObject<BasePlanningConfig>.Instance.PeaScanVFX);
        }

        PreviewAuraHelper.CreateShowPreviewAuraIfNotExist();

        HDRPOutline.IsEnabled = true;
    }

    public override void OnLeave()
    {
        // Resetting to Normal here means the next entry starts from Normal. This requires OnEnter
        // to have run at least once, because the nested machine is only created there.
        m_basePlanningStateMachine.SwitchState(BasePlanningState.Normal);
        
        if (MonoSingleton<RooflessCameraManager>.Instance.IsPlayerInsideBuilding)
        {
            MonoSingleton<RooflessCameraManager>.Instance.SwithTo();
        }    
        
        PreviewAuraHelper.RemoveShowPreviewAura();
        
        HDRPOutline.IsEnabled = false;
    }

    public override void OnRegister()
    {
    }

    public override void OnUpdate(float deltaTime)
    {
        // Same precondition as OnLeave: the nested machine exists only after the first OnEnter.
        m_basePlanningStateMachine.OnUpdate(deltaTime);
    }
    
    public override void OnClear()
    {
        base.OnClear();
        // The null-conditional call covers a clear that happens before this state was ever
        // entered.
        m_basePlanningStateMachine?.Clear();
    }
    #endregion
}
