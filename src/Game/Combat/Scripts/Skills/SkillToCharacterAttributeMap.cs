/*
 * Maps each listed skill attribute to the character attribute of the same name through one shared
 * read-only dictionary.
 */
using System.Collections.Generic;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Skills;

namespace Game.Combat.Scripts.Skills
{
    public static class SkillToCharacterAttributeMap
    {
        /// <summary>
        /// Holds six pairs. Indexing with a SkillAttribute that is not listed throws
        /// KeyNotFoundException, so use TryGetValue for values outside this set.
        /// </summary>
        public static readonly IReadOnlyDictionary<SkillAttribute, CharacterAttribute> Map = new Dictionary<SkillAttribute, CharacterAttribute>()
        {
            {SkillAttribute.Engineering, CharacterAttribute.Engineering},
            {SkillAttribute.Medical, CharacterAttribute.Medical},
            {SkillAttribute.Piloting, CharacterAttribute.Piloting},
            {SkillAttribute.Science, CharacterAttribute.Science},
            {SkillAttribute.Security, CharacterAttribute.Security},
            {SkillAttribute.Social, CharacterAttribute.Social},
        };
    }
}
