/*
 * Registers the footprint of its BoxCollider and a color with MinimapModifierRenderer while
 * enabled. The color is copied at registration, so later edits apply only after it is re-enabled.
 */
using UnityEngine;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(BoxCollider))]
    public class MinimapModifier : MonoBehaviour
    {
        [SerializeField] private Color m_color = Color.white;

        public Color Color => m_color;

        private void OnEnable()
        {
            var collider = GetComponent<BoxCollider>();
            MinimapModifierRenderer.RegisterModifier(new MinimapModifierData
            {
                Area = collider,
                Color = m_color,
                Source = this,
            });
        }
        
        private void OnDisable()
        {
            MinimapModifierRenderer.ReleaseModifier(this);
        }
    }
}
