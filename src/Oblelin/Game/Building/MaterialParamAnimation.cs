/*
 * Serializable animation of a named material property from Start to Stop, with a flag to begin
 * from the property's existing value instead.
 */
using System;

namespace Oblelin.Game.Building;

[Serializable]
public struct MaterialParamAnimation
{
    public float Start;
    public float Stop;
    public string PropertyName;
    public bool UseExistingValueAsStart;
}
