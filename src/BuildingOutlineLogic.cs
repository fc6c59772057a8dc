/*
 * Keeps one placed building's outline in step with base planning. Event bus handlers set or clear
 * bits in a BuildingHighlightState mask, and each handler then calls RefreshOutline, which turns
 * the whole mask into one color or hides the outline. Mode bits come from planning state switches.
 * Hover, deconstruction cover, aura and relocate bits are matched against the entity given to
 * Init, so Init must run before those handlers can mark this building. Leaving base planning, or
 * removal of this building, clears every bit at once.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Tooling;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Deconstruction;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
using Oblelin.Game.Building;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;

[ExecuteAlways]
public class BuildingOutlineLogic : OutlineLogic, IEntityRefHandler
{
    /// <summary>
    /// Bit flags let several conditions hold at once. OnStateSwitch sets the three mode bits so
    /// that at most one is on; the other bits are per-building conditions.
    /// </summary>
    [Flags]
    private enum BuildingHighlightState
    {
        Empty = 0,

        BuildMode = 1 << 1,
        DeconstructionMode = 1 << 2,
        RelocateMode = 1 << 3,

        Hovered = 1 << 4,
        CoveredInDeconstruction = 1 << 5,

        InAura = 1 << 6,
        HasAura = 1 << 7,

        RelocateModeSelected = 1 << 8
    }

    private Entity m_entity;

    [SerializeField] private Color m_defaultColor;
    [SerializeField] private Color m_deconstructColor;

    [EnumArray(typeof(HighlightType))]
    [SerializeField] private Color[] m_auraColors;
    /// <summary>
    /// The combined flags read by RefreshOutline; only SetState, OnGameStateChange and
    /// OnBuildingRemoved write it.
    /// </summary>
    private BuildingHighlightState m_state;
    private BuildingHighlightState m_prevState;
    /// <summary>
    /// Indexes m_auraColors. It holds the type from the latest matching aura start event and is not
    /// reset when the aura ends.
    /// </summary>
    private HighlightType m_auraHighlightType;

    private void OnEnable()
    {
        // Colors are reloaded from BasePlanningConfig on every enable, so inspector values are
        // replaced both at runtime and in the editor, since the class runs under ExecuteAlways.
        this.m_defaultColor = SingletonScriptableObject<BasePlanningConfig>.Instance.HoveredBuildingOutlineColor;
        this.m_deconstructColor = SingletonScriptableObject<BasePlanningConfig>.Instance.DeconstructionOutlineColor;
        // Sizing the array to the HighlightType count keeps m_auraColors[(int)m_auraHighlightType]
        // in range in RefreshOutline. Entries other than Positive and Negative keep their
        // serialized value or the default color.
        Array.Resize(ref m_auraColors, EnumTraits<HighlightType>.Count);
        m_auraColors[(int)HighlightType.Positive] = SingletonScriptableObject<BasePlanningConfig>.Instance.PositiveOutlineColor;
        m_auraColors[(int)HighlightType.Negative] = SingletonScriptableObject<BasePlanningConfig>.Instance.NegativeOutlineColor;

        base.SetColor(m_defaultColor);

        // Listeners are added only in play mode, and OnDisable removes the same set under the same
        // check.
        if (Application.isPlaying)
        {
            EventBus.AddListener<Entity>(BuildingEvents.BUILDING_HOVER_START, OnBuildingHover);
            EventBus.AddListener<Entity>(BuildingEvents.BUILDING_HOVER_END, OnBuildingHoverEnd);
            EventBus.AddListener<BasePlanningState>(FiniteStateEvents<BasePlanningState>.SWITCH, OnStateSwitch);
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            EventBus.AddListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingRemoved);
            EventBus.AddListener<RectInt>(DeconstructionEvents.DECONSTRUCTION_COVER, OnDeconstructionCover);
            EventBus.AddListener(DeconstructionEvents.STOP_DRAG, OnStopDrag);
            EventBus.AddListener<PreviewAuraEvents.PreviewAuraEventArgs>(PreviewAuraEvents.BUILDING_IN_AURA_START, OnBuildingInAura);
            EventBus.AddListener<PreviewAuraEvents.PreviewAuraEventArgs>(PreviewAuraEvents.BUILDING_IN_AURA_END, OnBuildingInAuraEnd);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.SELECT_BUILDING, OnRelocateModeBuildingSelected);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.PLACE_BUILDING, OnRelocateModeBuildingDeselected);
            EventBus.AddListener<Entity>(RelocateBuildingEvent.CLEAR_BUILDING_OUTLINE, OnRelocateModeBuildingDeselected);
        }
    }

    private void OnDisable()
    {
        if (Application.isPlaying)
        {
            EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_HOVER_START, OnBuildingHover);
            EventBus.RemoveListener<Entity>(BuildingEvents.BUILDING_HOVER_END, OnBuildingHoverEnd);
            EventBus.RemoveListener<BasePlanningState>(FiniteStateEvents<BasePlanningState>.SWITCH, OnStateSwitch);
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            EventBus.RemoveListener<Entity>(BuildingEvents.ON_BEFORE_REMOVED, OnBuildingRemoved);
            EventBus.RemoveListener<RectInt>(DeconstructionEvents.DECONSTRUCTION_COVER, OnDeconstructionCover);
            EventBus.RemoveListener(DeconstructionEvents.STOP_DRAG, OnStopDrag);
            EventBus.RemoveListener<PreviewAuraEvents.PreviewAuraEventArgs>(PreviewAuraEvents.BUILDING_IN_AURA_START, OnBuildingInAura);
            EventBus.RemoveListener<PreviewAuraEvents.PreviewAuraEventArgs>(PreviewAuraEvents.BUILDING_IN_AURA_END, OnBuildingInAuraEnd);
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.SELECT_BUILDING, OnRelocateModeBuildingSelected);
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.PLACE_BUILDING, OnRelocateModeBuildingDeselected);
            EventBus.RemoveListener<Entity>(RelocateBuildingEvent.CLEAR_BUILDING_OUTLINE, OnRelocateModeBuildingDeselected);
        }
    }

    /// <summary>
    /// Stores the entity used by every comparison below. It then replays the selector's current
    /// hovered building through OnBuildingHover, so a building already under the cursor starts with
    /// the Hovered bit. Without a selector instance, no hover state is applied.
    /// </summary>
    public void Init(EntityManager entityManager, Entity entity)
    {
        this.m_entity = entity;
        if (MonoSingleton<BuildingSelector>.Instance == null)
        {
            return;
        }
        OnBuildingHover(MonoSingleton<BuildingSelector>.Instance.HoveredBuilding);
    }

    private void OnRelocateModeBuildingSelected(Entity building)
    {
        if(this.m_entity == building)
        {
            SetState(BuildingHighlightState.RelocateModeSelected, true);
            RefreshOutline();
        }
    }

    /// <summary>
    /// Both placing the building and clearing its outline in relocate mode drop the selection bit.
    /// </summary>
    private void OnRelocateModeBuildingDeselected(Entity building)
    {
        if (this.m_entity == building)
        {
            SetState(BuildingHighlightState.RelocateModeSelected, false);
            RefreshOutline();
        }
    }

    /// <summary>
    /// Every instance refreshes on every hover event, but only the matching building toggles its
    /// Hovered bit.
    /// </summary>
    private void OnBuildingHover(Entity building)
    {
        if (this.m_entity == building)
        {
            SetState(BuildingHighlightState.Hovered, true);
        }
        RefreshOutline();
    }

    private void OnBuildingHoverEnd(Entity building)
    {
        if (this.m_entity == building)
        {
            SetState(BuildingHighlightState.Hovered, false);
        }
        RefreshOutline();
    }

    /// <summary>
    /// The first match wins. In deconstruction mode, hover or drag cover shows the deconstruct
    /// color, then InAura shows the aura color, otherwise the outline is hidden. In build or
    /// relocate mode, hover shows the default color, then InAura or HasAura shows the aura color,
    /// then relocate selection shows the default color, otherwise it is hidden. Example:
    /// BuildMode|Hovered|HasAura gives the default color because Hovered is tested first.
    /// </summary>
    private void RefreshOutline()
    {
        this.m_prevState = m_state;

        if (m_state.HasFlag(BuildingHighlightState.DeconstructionMode))
        {
            if(m_state.HasFlag(BuildingHighlightState.Hovered)
                || m_state.HasFlag(BuildingHighlightState.CoveredInDeconstruction))
            {
                base.SetColor(m_deconstructColor);
                base.EnableOutline();
            }
            else if(m_state.HasFlag(BuildingHighlightState.InAura))
            {
                base.SetColor(m_auraColors[(int)m_auraHighlightType]);
                base.EnableOutline();
            }
            else
            {
                base.DisableOutline();
            }
        }
        else if (m_state.HasFlag(BuildingHighlightState.BuildMode)
            || m_state.HasFlag(BuildingHighlightState.RelocateMode))
        {
            if(m_state.HasFlag(BuildingHighlightState.Hovered))
            {
                base.SetColor(m_defaultColor);
                base.EnableOutline();
            }
            else if(m_state.HasFlag(BuildingHighlightState.InAura)
                || m_state.HasFlag(BuildingHighlightState.HasAura))
            {
                base.SetColor(m_auraColors[(int)m_auraHighlightType]);
                base.EnableOutline();
            }
            else if(m_state.HasFlag(BuildingHighlightState.RelocateModeSelected))
            {
                base.SetColor(m_defaultColor);
                base.EnableOutline();
            }
            else
            {
                base.DisableOutline();
            }
        }
        else
        {
            base.DisableOutline();
        }
    }

    private void SetState(BuildingHighlightState state, bool active)
    {
        // Example: with m_state = DeconstructionMode (4), setting Hovered (16) gives 4|16 = 20,
        // and clearing it gives 20 & ~16 = 4. Other bits are left as they were.
        this.m_state = active ? m_state | state : m_state & ~state;
    }

    private void OnStateSwitch(BasePlanningState state)
    {
        // Normal and BuildingPlacement both count as BuildMode. Any other planning state leaves no
        // mode bit set, which hides the outline.
        SetState(BuildingHighlightState.DeconstructionMode, (state == BasePlanningState.Deconstruction));
        SetState(BuildingHighlightState.BuildMode, (state == BasePlanningState.Normal || state == BasePlanningState.BuildingPlacement));
        SetState(BuildingHighlightState.RelocateMode, state == BasePlanningState.BuildingRelocate);

        RefreshOutline();
    }

    private void OnGameStateChange(GameStateChangeData data)
    {
        // Clearing to Empty also drops the mode bits, so the outline stays hidden until the next
        // planning state switch sets a mode again.
        if (data.AfterState != GameState.BasePlanning)
        {
            this.m_state = BuildingHighlightState.Empty;
            RefreshOutline();
        }
    }

    private void OnBuildingRemoved(Entity building)
    {
        if(building == m_entity)
        {
            this.m_state = BuildingHighlightState.Empty;
            RefreshOutline();
        }
    }

    private void OnDeconstructionCover(RectInt rect)
    {
        // Runs for every building on each cover event, so m_entity must carry
        // OccupiedTilesComponent. A rect that no longer overlaps clears the bit, so the highlight
        // follows the drag rectangle.
        var tiles = ECS.Get<OccupiedTilesComponent>(m_entity).OccupiedTiles;

        var isOverlap = rect.Overlaps(tiles);
        SetState(BuildingHighlightState.CoveredInDeconstruction, isOverlap);

        RefreshOutline();
    }

    private void OnStopDrag()
    {
        SetState(BuildingHighlightState.CoveredInDeconstruction, false);

        RefreshOutline();
    }

    private void OnBuildingInAura(PreviewAuraEvents.PreviewAuraEventArgs args)
    {
        // The two checks are independent. This building lying inside a previewed aura sets InAura,
        // and the aura entity being parented to this building sets HasAura. If both match, both
        // bits are set and the same highlight type is stored.
        if (args.BuildingEntity == m_entity)
        {
            SetState(BuildingHighlightState.InAura, true);
            m_auraHighlightType = args.HighlightType;
        }

        if (ECS.Has<Parent>(args.AuraEntity) && ECS.Get<Parent>(args.AuraEntity).Value == m_entity)
        {
            SetState(BuildingHighlightState.HasAura, true);
            m_auraHighlightType = args.HighlightType;
        }

        RefreshOutline();
    }

    private void OnBuildingInAuraEnd(PreviewAuraEvents.PreviewAuraEventArgs args)
    {
        // Only the bits are cleared. m_auraHighlightType keeps its last value, and RefreshOutline
        // reads it only while InAura or HasAura is set.
        if (args.BuildingEntity == m_entity)
        {
            SetState(BuildingHighlightState.InAura, false);
        }

        if (ECS.Has<Parent>(args.AuraEntity) && ECS.Get<Parent>(args.AuraEntity).Value == m_entity)
        {
            SetState(BuildingHighlightState.HasAura, false);
        }

        RefreshOutline();
    }
}
