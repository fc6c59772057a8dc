/*
 * Holds the state shared by the gradient graphics: a primary gradient, an optional sprite, and a
 * secondary gradient blended in by m_lerper. The setters mark vertices dirty, except the sprite
 * setter, which marks the material dirty because the sprite only changes the texture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public abstract class UIGradientBase : MaskableGraphic
    {
        [SerializeField]
        protected Gradient m_gradient = new Gradient();

        [SerializeField]
        protected Sprite m_sprite;

        [SerializeField]
        protected bool m_useSecondaryGradient = false;

        [SerializeField]
        protected Gradient m_secondaryGradient;

        [SerializeField, Range(0f, 1f)]
        protected float m_lerper = 0f;

        public Sprite Sprite
        {
            get => m_sprite;
            set
            {
                m_sprite = value;
                SetMaterialDirty();
            }
        }

        public Gradient Gradient
        {
            get => m_gradient;
            set
            {
                m_gradient = value;
                SetVerticesDirty();
            }
        }

        public Gradient SecondaryGradient
        {
            get => m_secondaryGradient;
            set
            {
                m_secondaryGradient = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Without a sprite, the built-in white texture is used, so vertex colors show unchanged.
        /// </summary>
        public override Texture mainTexture => m_sprite == null ? s_WhiteTexture : m_sprite.texture;

        public float Lerper
        {
            get => m_lerper;
            set
            {
                // Setting Lerper also turns on the secondary gradient; without it, the blend value
                // would have no effect.
                m_useSecondaryGradient = true;
                m_lerper = value;
                SetVerticesDirty();
            }
        }

    }

}
