/*
 * Shows one skin or hair colour choice by tinting its image with the colour from the config entry.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CustomizationColorElementUI : MonoBehaviour, ISetupable<CharacterCustomizationConfig.CustomizationColor>
    {
        [SerializeField] private Image m_image;

        public void Setup(CharacterCustomizationConfig.CustomizationColor colorConfig)
        {
            m_image.color = colorConfig.Color;
        }
    }
}
