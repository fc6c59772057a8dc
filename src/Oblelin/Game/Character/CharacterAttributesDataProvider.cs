/*
 * Computes effective attribute points as the stored value times a per-attribute multiplier. The
 * instance path takes the multiplier from the character's CombatStatsComponent through
 * CombatStatsDataProvider. The static path takes it from a weapon's DamageStats instead. In both
 * paths, an attribute outside the six known cases gets a multiplier of 1.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Oblelin.Game.Character
{
    public struct CharacterAttributesDataProvider
    {
        private CharacterAttributesComponent m_attributes;
        private CombatStatsComponent m_bonusStats;

        public CharacterAttributesDataProvider(CharacterAttributesComponent attributes, CombatStatsComponent bonusStats)
        {
            m_attributes = attributes;
            m_bonusStats = bonusStats;
        }

        public float Get(CharacterAttribute attribute)
        {
            // For example, 8 stored Science points with a scientist multiplier of 1.25 give 10.
            return m_attributes.Get(attribute) * GetMultiplier(attribute);
        }

        private float GetMultiplier(CharacterAttribute attribute)
        {
            // A new CombatStatsDataProvider is built from the stored stats on every call, and
            // nothing is cached between calls.
            var provider = new CombatStatsDataProvider(m_bonusStats);

            switch ( attribute )
            {
                case CharacterAttribute.Security:       return provider.GetSecurityAttributeMultiplier();
                case CharacterAttribute.Engineering:    return provider.GetEngineerAttributeMultiplier();
                case CharacterAttribute.Science:        return provider.GetScientistAttributeMultiplier();
                case CharacterAttribute.Medical:        return provider.GetMedicAttributeMultiplier();
                case CharacterAttribute.Piloting:       return provider.GetPilotAttributeMultiplier();
                case CharacterAttribute.Social:         return provider.GetSocializerAttributeMultiplier();
                default:                                return 1.0f;
            }
        }

        /// <summary>
        /// Static variant that ignores combat stats, so the result depends only on the stored
        /// attribute and the weapon's own per-attribute multiplier.
        /// </summary>
        public static float Get(CharacterAttributesComponent attributesComponent, CharacterAttribute attribute, global::Game.Combat.Scripts.Weapons_New.DamageStats damageStats)
        {
            return attributesComponent.Get(attribute) * GetMultiplier(attribute, damageStats);
        }

        private static float GetMultiplier(CharacterAttribute attribute, global::Game.Combat.Scripts.Weapons_New.DamageStats damageStats)
        {
            switch ( attribute )
            {
                case CharacterAttribute.Security:       return damageStats.SecurityAttributeMultiplier;
                case CharacterAttribute.Engineering:    return damageStats.EngineerAttributeMultiplier;
                case CharacterAttribute.Science:        return damageStats.ScientistAttributeMultiplier;
                case CharacterAttribute.Medical:        return damageStats.MedicSAttributeMultiplier;
                case CharacterAttribute.Piloting:       return damageStats.PilotAttributeMultiplier;
                case CharacterAttribute.Social:         return damageStats.SocializerAttributeMultiplier;
                default:                                return 1.0f;
            }
        }
    }
}
