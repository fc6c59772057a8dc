/*
 * Database asset, made from the editor's create menu, that stores one color scheme and exposes it
 * read-only.
 */
using Oblelin.Engine.Database;
using UnityEngine;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    [CreateAssetMenu(menuName = "Oblelin/CharacterCustomization/CustomizationColorSchemeConfig")]
    public class CustomizationColorSchemeConfig : DatabaseObject
    {
        public CustomizationColorScheme ColorScheme => m_colorScheme;

        [SerializeField]
        private CustomizationColorScheme m_colorScheme;
    }
}
