using System;

using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Tells the inspector the type is a tag.
    /// </summary>
    public class UITagAttribute : Attribute { }
}
