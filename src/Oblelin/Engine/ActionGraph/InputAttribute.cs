using System;
using UnityEngine;

namespace Oblelin.Engine.ActionGraph
{
    /// <summary>
    /// Attribute for node properties that can be connected as inputs to the node.
    /// </summary>
    public class InputAttribute : Attribute { }
}
