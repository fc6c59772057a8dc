/*
 * Singleton asset, created from the Characters/Attribute menu, that stores the tuning coefficients
 * for the attribute bonus curves and the piloting roll tiers, each exposed through a read-only
 * property. For the entries AttributeUtils reads, a Vector2 is the (x coefficient, y exponent) of
 * x * points^y, and a Vector3 is the (x, y, z) of x * points / (y * points + z).
 * CharacterAttributeDataHelper walks the piloting tiers. Callers look values up on every call, so
 * editing the asset changes every bonus computed from it.
 */
using System;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.Character
{
	[CreateAssetMenu( fileName = "AttributeFactorsConfig", menuName = "Characters/Attribute/AttributeFactorsConfig", order = 0)]
	public class AttributesConfig : SingletonScriptableObject<AttributesConfig>
	{
		public Vector2 MedicalHPBonusMultiplier => m_medicalHPBonusMultiplier;
		public Vector3 PilotingMoveSpeedMultiplier => m_pilotingMoveSpeedMultiplier;
		public Vector2 SecurityDamageBonusMultiplier => m_securityDamageBonusMultiplier;
		public Vector3 SecurityEncumbrancePenaltyMultiplier => m_securityEncumbrancePenaltyMultiplier;
		public Vector3 ScienceCritChanceMultiplier => m_scienceCritChanceMultiplier;
		public Vector2 ScienceCritDamageMultiplier => m_scienceCritDamageMultiplier;
		public Vector2 EngineeringReloadSpeedMultiplier => m_engineeringReloadSpeedMultiplier;
		public Vector2 EngineeringDotDamageMultiplier => m_engineeringDotDamageMultiplier;
		public Vector3 SocialCooldownReductionMultiplier => m_socialCooldownReductionMultiplier;
		public Vector3 ArmorMultiplier => m_armorMultiplier;
		public PilotingAttributeSettings[] PilotingSettings => m_pilotingAttributeSettings;
		public Vector2 EngineeringProductionEfficiency => m_engineeringProductionEfficiency;
		public Vector2 ScienceResearchEfficiency => m_scienceResearchEfficiency;
		public Vector2 PilotingHarvestingEfficiency => m_pilotingHarvestingEfficiency;
		public Vector2 MedicalPlantingEfficiencyBonusMultiplier => m_medicalPlantingEfficiencyBonusMultiplier;
		public Vector2 SecurityCookingEfficiencyBonusMultiplier => m_securityCookingEfficiencyBonusMultiplier;
		public Vector3 SocialMerchantsPricesReductionMultiplier => m_socialMerchantsPricesReductionMultiplier;

		[SerializeField]
		private Vector2 m_medicalHPBonusMultiplier = new Vector2(150.0f, 0.5f);
		[SerializeField]
		private Vector2 m_securityDamageBonusMultiplier = new Vector2(0.01f, 1.05f);
		[SerializeField]
		private Vector3 m_securityEncumbrancePenaltyMultiplier = new Vector3(1.0f, 0.023333f, 1.0f);
		[SerializeField]
		private Vector2 m_scienceCritDamageMultiplier = new Vector2(1.1f, 0.2f);
		[SerializeField]
		private Vector3 m_pilotingMoveSpeedMultiplier = new Vector3(1.0f, 0.023333f, 1.0f);
		[SerializeField]
		private Vector3 m_socialCooldownReductionMultiplier = new Vector3(1.0f, 2.0f, 50.0f);
		[SerializeField]
		private Vector2 m_engineeringReloadSpeedMultiplier = new Vector2(0.01f, 1.0f);
		[SerializeField]
		private Vector2 m_engineeringDotDamageMultiplier = new Vector2(0.5f, 1.0f);
		[SerializeField]
		private Vector3 m_scienceCritChanceMultiplier = new Vector3(1.0f, 0.023333f, 1.0f);
		[SerializeField]
		private Vector3 m_armorMultiplier = new Vector3(1.0f, 0.023333f, 1.0f);
		/// <summary>
		/// Piloting roll tiers, with no default entries. CharacterAttributeDataHelper keeps the
		/// last tier in array order whose threshold the points reach, so listing tiers by ascending
		/// AttributePointRequired yields the highest tier reached.
		/// </summary>
		[SerializeField]
		private PilotingAttributeSettings[] m_pilotingAttributeSettings;
		[SerializeField]
		private Vector2 m_engineeringProductionEfficiency = new Vector2(1.0f, 1.0f);
		[SerializeField]
		private Vector2 m_scienceResearchEfficiency = new Vector2(1.0f, 1.0f);
		[SerializeField]
		private Vector2 m_pilotingHarvestingEfficiency = new Vector2(1.0f, 1.0f);
		[SerializeField]
		private Vector2 m_medicalPlantingEfficiencyBonusMultiplier = new Vector2(1.0f, 1.0f);
		[SerializeField]
		private Vector2 m_securityCookingEfficiencyBonusMultiplier = new Vector2(1.0f, 1.0f);
		[SerializeField]
		private Vector3 m_socialMerchantsPricesReductionMultiplier = new Vector3(1.0f, 0.023333f, 1.0f);
	}

	/// <summary>
	/// One piloting tier: the attribute points it needs, plus the roll count and the roll recharge
	/// (shown in seconds) that apply once it is reached.
	/// </summary>
	[Serializable]
	public class PilotingAttributeSettings
	{
		public int AttributePointRequired => m_attributePointRequired;
		public int RollCount => m_rollCount;
		public float RollRecharge => m_rollRecharge;
		[SerializeField] private int m_attributePointRequired;
		[SerializeField] private int m_rollCount;
		[SerializeField] private float m_rollRecharge;
	}
}
