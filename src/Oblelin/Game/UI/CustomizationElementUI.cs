/*
 * Shows one face or hair choice by putting the config entry's icon sprite on its image.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class CustomizationElementUI : MonoBehaviour, ISetupable<CharacterCustomizationConfig.CustomizationItem>
    {
        [SerializeField] private Image m_icon;
        
        public void Setup(CharacterCustomizationConfig.CustomizationItem element)
        {
            m_icon.sprite = element.Icon;
        }
    }
}
