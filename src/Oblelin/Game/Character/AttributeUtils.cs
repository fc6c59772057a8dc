/*
 * Turns a character's attribute points into bonus values, and each method reads its coefficients
 * from the AttributesConfig singleton on every call. Two curve shapes are used: a power curve x *
 * points^y, and a saturating curve x * points / (y * points + z) that rises toward x / y as points
 * grow. Most results are multiplied by 0.01 so a percentage-style curve value becomes a ratio, but
 * the HP and skill cooldown methods return the raw curve value.
 */
using System.Runtime.CompilerServices;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Character
{
	public static class AttributeUtils
	{
		/// <summary>
		/// Scales curve outputs expressed in percent down to fractions, so 25 becomes 0.25.
		/// </summary>
		private const float PERCENTAGE_TO_RATIO = 0.01f;

		// ----------------------------------
		// Attribute calculations methods

		// -------------------------------------------------
		// Engineering

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateReloadSpeedMultiplierBonus(float engineeringAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.EngineeringReloadSpeedMultiplier;
			// Negated, so more engineering points give a more negative value; with the default
			// (0.01, 1.0) and 10 points the result is -0.01 * 10 * 0.01 = -0.001.
			return -m.x * Mathf.Pow(engineeringAttributePoints, m.y) * PERCENTAGE_TO_RATIO;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateDotDamageMultiplierBonus(float engineeringAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.EngineeringDotDamageMultiplier;

			return (m.x * Mathf.Pow(engineeringAttributePoints, m.y)) * PERCENTAGE_TO_RATIO;
		}

		// -------------------------------------------------
		// Medical

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateHPBonus(float medicalAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.MedicalHPBonusMultiplier;
			// No percentage scaling here, so the value is in hit points; with the default (150,
			// 0.5) and 4 points the result is 150 * sqrt(4) = 300.
			return (m.x * Mathf.Pow(medicalAttributePoints, m.y));
		}

		// -------------------------------------------------
		// Piloting

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateMoveSpeedMultiplierBonus(float pilotingAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.PilotingMoveSpeedMultiplier;
			// Saturating curve; with the default (1.0, 0.023333, 1.0) and 30 points it gives 30 /
			// (0.7 + 1) ≈ 17.65, times 0.01 ≈ 0.176, and it can never pass 1 / 0.023333 ≈ 42.9
			// percent.
			return m.x * pilotingAttributePoints / (m.y * pilotingAttributePoints + m.z) * PERCENTAGE_TO_RATIO;
		}

		// -------------------------------------------------
		// Science

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateAllWeaponsCritChanceBonus(float scienceAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.ScienceCritChanceMultiplier;
			return m.x * scienceAttributePoints / (m.y * scienceAttributePoints + m.z) * PERCENTAGE_TO_RATIO;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateCritHitDmgMultiplierBonus(float scienceAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.ScienceCritDamageMultiplier;

			return (m.x * Mathf.Pow(scienceAttributePoints, m.y)) * PERCENTAGE_TO_RATIO;
		}

		// -------------------------------------------------
		// Security

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateAllWeaponTypesDamageMultiplierBonus(float securityAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.SecurityDamageBonusMultiplier;

			return (m.x * Mathf.Pow(securityAttributePoints, m.y)) * PERCENTAGE_TO_RATIO;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateEncumbrancePenaltyDeduction(float securityAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.SecurityEncumbrancePenaltyMultiplier;

			return m.x * securityAttributePoints / (m.y * securityAttributePoints + m.z) *
			       PERCENTAGE_TO_RATIO;
		}

		// -------------------------------------------------
		// Social stat

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateSkillCooldownReduction(float socialAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance.SocialCooldownReductionMultiplier;

			// Returned without the 0.01 factor; with the default (1.0, 2.0, 50.0) and 50 points it
			// gives 50 / (100 + 50) ≈ 0.333, and it approaches 0.5 as points grow.
			return (m.x * socialAttributePoints / (m.y * socialAttributePoints + m.z));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static float CalculateMerchantsPricesReductionBonus(float socialAttributePoints)
		{
			var m = SingletonScriptableObject<AttributesConfig>.Instance
				.SocialMerchantsPricesReductionMultiplier;

			return m.x * socialAttributePoints / (m.y * socialAttributePoints + m.z) *
			       PERCENTAGE_TO_RATIO;
		}
	}
}
