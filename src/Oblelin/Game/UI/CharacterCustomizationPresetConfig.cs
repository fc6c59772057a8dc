/*
 * Pairs one preset value with a sprite as a selectable asset; because the preset is a struct, Get
 * returns a copy.
 */
using Oblelin.Engine.Database;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [CreateAssetMenu(fileName = "CustomizationUIConfig", menuName = "Oblelin/CharacterCustomization/UI Preset")]
    public class CharacterCustomizationPresetConfig : ScriptableObject
    {
        [SerializeField] private Sprite m_sprite;
        [SerializeField] private CharacterCustomizationPreset m_preset;

        public CharacterCustomizationPreset Get() => m_preset;

        public Sprite Sprite => m_sprite;
    }
}
