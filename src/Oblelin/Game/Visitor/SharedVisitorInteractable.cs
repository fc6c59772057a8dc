/*
 * Lets behavior tree tasks share a VisitorInteractable reference as a variable.
 */
using System;
using BehaviorDesigner.Runtime;

namespace Oblelin.Game.Visitor
{
    [Serializable]
    public class SharedVisitorInteractable : SharedVariable<VisitorInteractable>
    {
    }
}
