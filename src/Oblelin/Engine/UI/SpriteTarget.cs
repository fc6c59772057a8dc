/*
 * Sends a sprite or an enabled flag to either a UI Image or a UIDirectionalGradient, chosen by
 * m_targetType in the inspector. Only the reference that matches the type is used, so the other
 * may stay unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [Serializable]
    public struct SpriteTarget
    {
        public enum Type
        {
            None,
            Image,
            UIDirectionalGradient
        }
        
        public Type TargetType => m_targetType;

        [SerializeField] private Type m_targetType;
        [SerializeField] private Image m_imageTarget;
        [SerializeField] private UIDirectionalGradient m_uiDirectionalGradientTarget;

        public void SetEnable(bool enable)
        {
            switch (m_targetType)
            {
                case Type.Image:
                    // Toggles only the component, leaving the GameObject active.
                    m_imageTarget.enabled = enable;
                    break;

                case Type.UIDirectionalGradient:
                    m_uiDirectionalGradientTarget.enabled = enable;
                    break;

                case Type.None:
                default:
                    break;

            }
        }

        /// <summary>
        /// Has no None or default branch, so None and any unlisted type leave everything untouched.
        /// </summary>
        public void Set(Sprite value)
        {
            switch (m_targetType)
            {
                case Type.Image:
                    m_imageTarget.sprite = value;
                    break;

                case Type.UIDirectionalGradient:
                    m_uiDirectionalGradientTarget.Sprite = value;
                    break;
            }
        }
    }
}
