/*
 * Holds the character-creation choices as an asset: hair and head options for each gender, shared
 * hair and head colour lists, and preset configs. GetRandomPreset rolls a gender, then draws one
 * hair, one head and two colour schemes from the matching lists. CharacterCustomizationPreset is
 * the plain value those choices produce, and its operators compare it field by field.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Game.CharacterCustomization;
using Game.General.Scripts.CharacterCustomization.Runtime;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    [CreateAssetMenu(fileName = "CustomizationUIConfig", menuName = "Oblelin/CharacterCustomization/UIConfig")]
    public class CharacterCustomizationConfig : ScriptableObject
    {
        [Serializable]
        public struct CustomizationItem
        {
            public LocalizedString Name;
            public Sprite Icon;
            public CustomizationPartConfig Part;
            
            /// <summary>
            /// Relies on LocalizedString's implicit conversion to string, so entries print as their
            /// localized names.
            /// </summary>
            public override string ToString() => Name;
        }

        [Serializable]
        public struct CustomizationColor
        {
            public LocalizedString Name;
            public Color Color;
            public CustomizationColorSchemeConfig ColorScheme;
            public override string ToString() => Name;
        }
        
        [Serializable]
        public struct GenderElements
        {
            public List<CustomizationItem> Hairs;
            public List<CustomizationItem> Heads;
        }

        [SerializeField] private GenderElements m_maleElements;
        [SerializeField] private GenderElements m_femaleElements;
        [SerializeField] private List<CustomizationColor> m_hairColors;
        [SerializeField] private List<CustomizationColor> m_headColors;
        [SerializeField] private List<CharacterCustomizationPresetConfig> m_presets;
        
        /// <summary>
        /// Any gender other than Female gets the male elements.
        /// </summary>
        public GenderElements GetElementsForGender(Gender gender) => gender == Gender.Female ? m_femaleElements : m_maleElements;
        public IReadOnlyList<CustomizationColor> HairColors => m_hairColors;
        public IReadOnlyList<CustomizationColor> HeadColors => m_headColors;
        public IReadOnlyList<CharacterCustomizationPresetConfig> Presets => m_presets;

        public CharacterCustomizationPreset GetRandomPreset()
        {
            CharacterCustomizationPreset result = default;
            // Random.value lies in [0, 1], so a value above 0.5 picks Female and the rest,
            // including exactly 0.5, picks Male, which is close to an even split.
            result.Gender = UnityEngine.Random.value > 0.5f ? Gender.Female : Gender.Male;
            // The test here is on Male, the reverse of GetElementsForGender. Since result.Gender
            // is only ever Female or Male at this point, both map each gender to its own list.
            GenderElements elements = result.Gender == Gender.Male ? m_maleElements : m_femaleElements;
            // Only the Part or ColorScheme of each drawn entry is kept; names, icons and display
            // colours stay in the config.
            result.Hair = elements.Hairs.GetRandom().Part;
            result.Head = elements.Heads.GetRandom().Part;
            result.HairColor = m_hairColors.GetRandom().ColorScheme;
            result.HeadColor = m_headColors.GetRandom().ColorScheme;
            return result;
        }
    }
    
    [Serializable]
    public struct CharacterCustomizationPreset
    {
        public Gender Gender;
        public CustomizationPartConfig Hair;
        public CustomizationPartConfig Head;
        public CustomizationColorSchemeConfig HairColor;
        public CustomizationColorSchemeConfig HeadColor;

        /// <summary>
        /// Two presets are equal only when the gender and all four part and colour references
        /// match.
        /// </summary>
        public static bool operator ==(CharacterCustomizationPreset left, CharacterCustomizationPreset right)
        {
            return left.Gender == right.Gender
                   && left.Hair == right.Hair
                   && left.Head == right.Head
                   && left.HairColor == right.HairColor
                   && left.HeadColor == right.HeadColor;
        }

        public static bool operator !=(CharacterCustomizationPreset left, CharacterCustomizationPreset right)
        {
            return !(left == right);
        }
    }
}
