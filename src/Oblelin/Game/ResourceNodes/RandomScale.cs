/*
 * Sets the local scale from the base class's random per-axis values.
 */
using UnityEngine;

namespace Oblelin.Game.ResourceNodes
{
    [ExecuteInEditMode]
    public class RandomScale : RandomTransformHandler
    {
        [SerializeField] private bool m_useUniformScale;
        
        protected override void ApplyRandomValues(Vector3 randomValues)
        {
            if (m_useUniformScale)
            {
                // Uniform mode reads only the X value, so X must be an allowed axis or the scale
                // becomes zero.
                var scale = randomValues.x;
                transform.localScale = new Vector3(scale, scale, scale);
                return;
            }
            
            transform.localScale = randomValues;
        }
    }
}
