/*
 * Turns game enums into I2 localization term keys by putting the enum member's name into a path
 * with a category prefix. It also defines a serializable pack that holds a localized string
 * together with its parameter values. Each key method only builds a string and does no lookup.
 */
using System;
using I2.Loc;
using I2.Loc.Game.Combat.Scripts.UI;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Oblelin.Game.Settings;
using Oblelin.Game.UI;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;

namespace Oblelin.Game.Localization
{

    public static class LocalizationExtensions
    {
        #region Get Key From enum

        public static string ToLocalizationKey(this CharacterClass characterClass)
        {
            // The interpolation inserts the member name, so a member named Foo gives
            // "Classes/class_Foo_name". string.Format then takes that finished text as its format
            // string.
            return string.Format($"Classes/class_{characterClass}_name");
        }

        public static string ToLocalizationKey(this Gender gender)
        {
            // Only this key lowercases the member name, so a member named Foo gives
            // "UI/ui_gender_desc_foo". The other keys keep the name's casing.
            return $"UI/ui_gender_desc_{gender.ToString().ToLower()}";
        }

        public static string ToLocalizationKey(this ProficiencyType proficiency)
        {
            return string.Format($"Proficiencies/proficiency_{proficiency}_name");
        }

        public static string ToLocalizationKey(this OptionKey optionKey)
        {
            return string.Format($"Settings/settings_option_{optionKey}_name");
        }

        public static string ToLocalizationKey(this OptionCategory category)
        {
            return string.Format($"Settings/settings_category_{category}_name");
        }

        public static string ToLocalizationKey(this UiDataKey UiDataKey)
        {
            return string.Format($"Stats/stat_items_{UiDataKey}_name");
        }

        public static string ToLocalizationKey(this StatKey statKey)
        {
            return string.Format($"Stats/stat_key_{statKey}_name");
        }

        public static string ToLocalizationKey(this DamageType damageType)
        {
            return string.Format($"Weapons/weapon_damageType_name_{damageType}");
        }

        public static string ToLocalizationKey(this EquipmentSlot slot)
        {
            // EquipmentSlot and SkillSlot use the same pattern, so members with the same name in
            // both enums map to the same term.
            return string.Format($"UI/ui_loadout_category_{slot}_name");
        }

        public static string ToLocalizationKey(this SkillSlot slot)
        {
            return string.Format($"UI/ui_loadout_category_{slot}_name");
        }

        /// <summary>
        /// Handbook subtype keys have no "_name" suffix. WeaponType and EquipmentSlot share this
        /// prefix, so equal member names give the same key.
        /// </summary>
        public static string GetSubtypeLocalization(this WeaponType tab)
        {
            return string.Format($"UI/ui_handbook_subtype_{tab}");
        }

        public static string GetSubtypeLocalization(this EquipmentSlot tab)
        {
            return string.Format($"UI/ui_handbook_subtype_{tab}");
        }
        #endregion
    }

    /// <summary>
    /// Being serializable lets a localized term and the parameter values it needs be stored as one
    /// value in inspector data and passed around together.
    /// </summary>
    [Serializable]
    public struct LocalizationStringParmPack
    {
        public LocalizedString TextLoc;
        public LocalizationParamsManager.ParamValue[] ParamsArray;

        /// <summary>
        /// Called whenever the pack is turned into text implicitly, such as in string interpolation
        /// or concatenation.
        /// </summary>
        public override string ToString()
        {
            return this.GetRawEnglishString();
        }
    }
}
