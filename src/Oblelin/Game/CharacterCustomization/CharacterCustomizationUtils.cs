using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.CharacterCustomization
{
    public static class CharacterCustomizationUtils
    {
        /// <summary>
        /// Loads the entity's gender and customization into the logic; Apply shows them.
        /// </summary>
        public static void SetEntityCustomization(this CustomizationLogic logic, Entity entity)
        {
            logic.Setup(ECS.Get<GenderComponent>(entity).Gender, ECS.GetObject<CustomizationComponent>(entity));
        }

        /// <summary>
        /// Drops every override, so the logic is back to its default parts.
        /// </summary>
        public static void ClearAll(this CustomizationLogic logic)
        {
            logic.ClearOverrides();
        }

        /// <summary>
        /// Turns the customization keyword on for the hair and head materials, the parts whose
        /// colours a character chooses.
        /// </summary>
        public static void EnableCustomizationKeywords(this CustomizationLogic logic)
        {
            logic.UpdateMaterial(CustomizationPartType.HAIR, CustomizationLogic.CustomizationOn);
            logic.UpdateMaterial(CustomizationPartType.HEAD, CustomizationLogic.CustomizationOn);
        }
    }
}
