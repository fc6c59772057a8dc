/*
 * Builds the UI data for one attribute of an entity. It reads the raw attributes and combat stats
 * from ECS, derives effective attribute points through CharacterAttributesDataProvider, and then
 * fills a StatKey-to-value dictionary with the bonuses AttributeUtils computes for that attribute.
 * Each stat gets its own display type: percent, integer or string. The finished dictionary is
 * wrapped together with the attribute in a CharacterAttributeUIData.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.UI;
using Unity.Entities;

namespace Oblelin.Game.Character
{
    public static class CharacterAttributeDataHelper
    {
        public static CharacterAttributeUIData GetAttributeUIData(Entity entity, CharacterAttribute attribute)
        {
            var attributesComponent = ECS.Get<CharacterAttributesComponent>(entity);
            var combatStatsComponent = ECS.GetObject<CombatStatsComponent>(entity);

            var provider = new CharacterAttributesDataProvider(attributesComponent, combatStatsComponent);

            var attributeBonus = new Dictionary<StatKey, IStatValue>();
            // Effective points: the stored value times that attribute's multiplier from combat
            // stats, so the bonuses use the multiplied value. For example, 10 stored points with a
            // 1.5 multiplier give 15.
            var attributePoints = provider.Get(attribute);

            // An attribute outside these six cases gets an empty bonus dictionary.
            switch (attribute)
            {
                case CharacterAttribute.Security:
                {
                    attributeBonus.Add(StatKey.AllWeaponTypesDmgMultiplierBonus, new FloatStatValue(AttributeUtils.CalculateAllWeaponTypesDamageMultiplierBonus(attributePoints), StatValueType.Percent, true));
                    // Sign flipped so the deduction, which the curve yields as a positive
                    // fraction, is listed as a negative percent.
                    attributeBonus.Add(StatKey.EncumbrancePenaltyDeduction, new FloatStatValue(-AttributeUtils.CalculateEncumbrancePenaltyDeduction(attributePoints), StatValueType.Percent, true));
                }
                break;
                case CharacterAttribute.Engineering:
                {
                    attributeBonus.Add(StatKey.ReloadSpeedMultiplierBonus, new FloatStatValue(AttributeUtils.CalculateReloadSpeedMultiplierBonus(attributePoints), StatValueType.Percent, true));
                    attributeBonus.Add(StatKey.DotDamageMultiplierBonus, new FloatStatValue(AttributeUtils.CalculateDotDamageMultiplierBonus(attributePoints), StatValueType.Percent, true));
                }
                break;
                case CharacterAttribute.Science:
                {
                    attributeBonus.Add(StatKey.AllWeaponsCritChanceBonus, new FloatStatValue(AttributeUtils.CalculateAllWeaponsCritChanceBonus(attributePoints), StatValueType.Percent, true));
                    attributeBonus.Add(StatKey.CritHitDmgMultiplierBonus, new FloatStatValue(AttributeUtils.CalculateCritHitDmgMultiplierBonus(attributePoints), StatValueType.Percent, true));
                }
                break;
                case CharacterAttribute.Medical:
                {
                    // Shown as an integer because CalculateHPBonus returns hit points rather than
                    // a fraction.
                    attributeBonus.Add(StatKey.HPBonus, new FloatStatValue(AttributeUtils.CalculateHPBonus(attributePoints), StatValueType.Integer, true));
                }
                break;
                case CharacterAttribute.Piloting:
                {
                    attributeBonus.Add(StatKey.MoveSpeedMultiplierBonus, new FloatStatValue(AttributeUtils.CalculateMoveSpeedMultiplierBonus(attributePoints), StatValueType.Percent, true));

                    // Tiers are checked in array order, and each reached tier overwrites the two
                    // roll entries through the indexer, since Add would throw on a second match.
                    // If no tier is reached, neither key is present.
                    foreach (var settings in SingletonScriptableObject<AttributesConfig>.Instance.PilotingSettings)
                    {
                        if (attributePoints >= settings.AttributePointRequired)
                        {
                            // The recharge becomes text with an "s" suffix, so 2.5 is shown as
                            // "2.5s".
                            attributeBonus[StatKey.RollCooldownFromPiloting] = new StringStatValue($"{settings.RollRecharge}s", StatValueType.Normal);
                            attributeBonus[StatKey.NumberOfRollsFromPiloting] = new FloatStatValue(settings.RollCount, StatValueType.Integer, false);
                        }
                    }
                }
                break;
                case CharacterAttribute.Social:
                {
                    attributeBonus.Add(StatKey.SkillCooldownReduction, new FloatStatValue(AttributeUtils.CalculateSkillCooldownReduction(attributePoints), StatValueType.Percent, true));
                    attributeBonus.Add(StatKey.MerchantsPricesReductionBonus, new FloatStatValue(AttributeUtils.CalculateMerchantsPricesReductionBonus(attributePoints), StatValueType.Percent, false));
                }
                break;
            }

            return new CharacterAttributeUIData(attribute, attributeBonus);
        }
    }
}
