/*
 * Shows a hover outline on a foundation in the foundation color from BasePlanningConfig, but only
 * while m_allowToShow is true. Deconstruction START and STOP_DRAG allow it and STOP and START_DRAG
 * forbid it, so the outline appears during deconstruction when no drag is under way. Pointer exit,
 * leaving base planning, or removal of a foundation area covering this object hide it.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.BasePlanning.Deconstruction;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Building;
using UnityEngine;
using UnityEngine.EventSystems;

[ExecuteAlways]
public class FoundationOutlineLogic : OutlineLogic, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Color m_outlineColor;

    /// <summary>
    /// Starts false, so hovering shows nothing until the first deconstruction START event.
    /// </summary>
    private bool m_allowToShow;

    private void OnEnable()
    {
        m_outlineColor = SingletonScriptableObject<BasePlanningConfig>.Instance.FoundationOutlineColor;
        base.SetColor(m_outlineColor);

        if (Application.isPlaying)
        {
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            EventBus.AddListener<RectInt>(FoundationEvents.ON_REMOVED, OnFoundationRemoved);
            EventBus.AddListener(DeconstructionEvents.START, AllowToShow);
            EventBus.AddListener(DeconstructionEvents.STOP, ForbidToShow);
            EventBus.AddListener(DeconstructionEvents.START_DRAG, ForbidToShow);
            EventBus.AddListener(DeconstructionEvents.STOP_DRAG, AllowToShow);
        }
    }

    private void OnDisable()
    {
        if (Application.isPlaying)
        {
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            EventBus.RemoveListener<RectInt>(FoundationEvents.ON_REMOVED, OnFoundationRemoved);
            EventBus.RemoveListener(DeconstructionEvents.START, AllowToShow);
            EventBus.RemoveListener(DeconstructionEvents.STOP, ForbidToShow);
            EventBus.RemoveListener(DeconstructionEvents.START_DRAG, ForbidToShow);
            EventBus.RemoveListener(DeconstructionEvents.STOP_DRAG, AllowToShow);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Forbidding does not hide an outline already shown; it only blocks a new one on the next
        // pointer enter.
        if (m_allowToShow)
        {
            base.EnableOutline();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        base.DisableOutline();
    }

    private void OnGameStateChange(GameStateChangeData data)
    {
        if (data.AfterState != GameState.BasePlanning)
        {
            base.DisableOutline();
        }
    }

    private void OnFoundationRemoved(RectInt rect)
    {
        // Position x and z are cast to int, truncating toward zero, and RectInt.Contains includes
        // the min edge but not the max. Example: position (3.7, 0, 5.2) gives (3, 5), which lies
        // inside a 2x2 rect starting at (2, 4).
        if (rect.Contains(new Vector2Int((int)transform.position.x, (int)transform.position.z)))
        {
            base.DisableOutline();
        }
    }

    private void AllowToShow()
    {
        this.m_allowToShow = true;
    }

    private void ForbidToShow()
    {
        this.m_allowToShow = false;
    }

    private void OnDeconstructionCover(RectInt rect)
    {
        base.DisableOutline();
    }
}
