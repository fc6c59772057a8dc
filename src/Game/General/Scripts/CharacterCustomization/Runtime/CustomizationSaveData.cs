/*
 * Bundles a gender with default, default-override and color-scheme-override containers as plain
 * properties, with no behavior of its own.
 */
using Oblelin.Game.CharacterCustomization;

namespace Game.General.Scripts.CharacterCustomization.Runtime
{
    public struct CustomizationSaveData
    {
        public Gender Gender { get; set; }
        public CustomizationLogic.DefaultContainer DefaultContainer { get; set; }
        public CustomizationLogic.DefaultContainer DefaultOverrideContainer { get; set; }
        public ColorSchemeContainer ColorSchemeOverrideContainer { get; set; }
    }
}
