/*
 * Normal base-planning state, using the base behavior without any changes.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.General.Building;
using Oblelin.Game.Input;
using Oblelin.Engine;

public class BasePlanningNormalState : BasePlanningBaseState
{
}
