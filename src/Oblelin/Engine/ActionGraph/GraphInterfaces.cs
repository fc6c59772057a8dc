/*
 * A blackboard node exposes one property, whose untyped Value is described by VariableType.
 */
using System;

namespace Oblelin.Engine.ActionGraph
{
    public interface IBlackboardPropertyNode
    {
        IGraphProperty Property { get; }
    }

    public interface IGraphProperty
    {
        Type VariableType { get; }
        object Value { get; set; }
    }
}
