/*
 * Component carrying an integer tile rectangle and an Animate flag.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.BaseCamp;

public struct DerelictFoundationChangeRequest : IComponentData
{
    public RectInt Rect;
    public bool Animate;
}
