/*
 * Keeps only attributes that the job slot's config lists among its preferred attributes, matching
 * on their Attribute field.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Character;

namespace Oblelin.Game.UI
{
    public class CharacterAttributesViewJobSlotFilter : ViewFilter<JobSlotReference, CharacterAttribute>
    {
        protected override bool ApplyFilter(JobSlotReference data, CharacterAttribute filterItem)
        {
            return data.Config.PreferredAttrubites.FindIndex(attr => attr.Attribute == filterItem) >= 0;
        }
    }
}
