/*
 * Sets the local rotation from the base class's random per-axis values, read as Euler angles in
 * degrees.
 */
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [ExecuteInEditMode]
    public class RandomRotation : RandomTransformHandler
    {
        protected override void ApplyRandomValues(Vector3 randomValues)
        {
            transform.localRotation = Quaternion.Euler(randomValues);
        }
    }
}
