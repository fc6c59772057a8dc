/*
 * Holds static helpers shared by skills. The Calculate overloads turn a damage handler and an
 * attribute formula into a number. Each overload that gets or copies a handler pushes it back to
 * DamageHandlerPool before returning. The remaining helpers read morale state from a character,
 * strip its MORALE buffs, or detach one random entry from a damageable's attached damage sources,
 * disallow effects or debuffs.
 */
using System.Collections.Generic;
using Oblelin.Game.Character;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
	using Game.Combat.Scripts.Skills.Base;
	using Oblelin.Game.AI;

	public static class SkillUtils
	{
		/// <summary>
		/// These three constants are slots in the count array built by
		/// RemoveRandomBuffFromDamageable. They are also the case labels of its switch, so the two
		/// must stay in step.
		/// </summary>
		private const int ATTACHED_DAMAGE_SOURCE = 0;
		private const int DISALLOW_STATUS_EFFECT = 1;
		private const int COMBAT_STATUS_EFFECT = 2;

		/// <summary>
		/// Gets a fresh handler from the skill and evaluates the formula with it. It then returns
		/// the handler to the pool, so callers only receive the float.
		/// </summary>
		public static float Calculate(BaseSkill skill, AttributeFormula formula)
		{
			var damageHandler = skill.GetSkillDamageHandler();
			var result = Calculate(damageHandler, formula);
			DamageHandlerPool.DestroyPush(damageHandler);

			return result;
		}

		/// <summary>
		/// Does the same as the skill overload, but builds the handler from a config and an owner.
		/// This lets a value be computed without a skill instance.
		/// </summary>
		public static float Calculate(BaseSkillConfig config, MapNullable<BaseCharacterLogic> owner, AttributeFormula formula)
		{
			var damageHandler = config.GetSkillDamageHandler(owner);
			var result = Calculate(damageHandler, formula);
			DamageHandlerPool.DestroyPush(damageHandler);

			return result;
		}

		/// <summary>
		/// Evaluates on the handler it is given and does not push it back, so the caller keeps
		/// ownership of that handler.
		/// </summary>
		public static float Calculate(DamageHandler damageHandler, AttributeFormula formula)
		{
			return damageHandler.ApplyDamageDefault().ApplyAttributeFormula(formula).CalculateAttributeFormula();
		}

		/// <summary>
		/// Works on a copy, so the caller's handler is left untouched. The copy gets the owner's
		/// bonus stat and the attribute power multiplier before the formula runs. The copy is then
		/// pushed back to the pool.
		/// </summary>
		public static float Calculate(DamageHandler damageHandler,
		                              AttributeFormula formula,
		                              MapNullable<BaseCharacterLogic> owner,
		                              StatKey skillPowerUpBonusStat)
		{
			var bonus = owner.Value.CombatStats[skillPowerUpBonusStat];
			var newDamageHandler = damageHandler.Copy();
			var result = newDamageHandler.ApplyDamageDefault()
			                             .ApplySkillPowerUpBonus(bonus)
			                             .ApplyAttributeSkillPowerMultiplier(formula.Attribute)
			                             .ApplyAttributeFormula(formula)
			                             .CalculateAttributeFormula();

			DamageHandlerPool.DestroyPush(newDamageHandler);

			return result;
		}

		public static float GetMoraleCount(BaseCharacterLogic character)
		{
			return character.CombatStats.MoraleCountBonus;
		}

		public static bool HasMoraleBuff(BaseCharacterLogic character)
		{
			return HasMoraleBuff(character.Damageable);
		}

		public static bool HasMoraleBuff(BaseDamageable damageable)
		{
			return damageable.StatusEffectTypeProvider.HasFlag(StatusEffectType.MORALE);
		}

		public static void RemoveAllMorale(BaseCharacterLogic character)
		{
			var damageable = character.Damageable;
			var statusEffects = damageable.CombatStatsStatusEffects[StatusEffectGroupType.BUFF];

			// Walks the buff list backward. If Deattach removes the entry from this list, the
			// indices not yet visited stay valid.
			for (int i = statusEffects.Count - 1; i >= 0; i--)
			{
				var statusEffect = statusEffects[i];
				if (statusEffect.Config.StatusEffectType == StatusEffectType.MORALE)
				{
					damageable.Deattach(statusEffect);
				}
			}
		}

		/// <summary>
		/// Picks one non-empty category at random, then one entry in it at random, and detaches
		/// that entry. It returns false and changes nothing when all three categories are empty.
		/// The third category is the DEBUFF group.
		/// </summary>
		public static bool RemoveRandomBuffFromDamageable(BaseDamageable damageable)
		{
			var statusEffects = new int[3];
			statusEffects[ATTACHED_DAMAGE_SOURCE] = damageable.AttachedDamageSources.Collection.Count;
			statusEffects[DISALLOW_STATUS_EFFECT] = damageable.DisallowStatusEffects.Collection.Count;
			statusEffects[COMBAT_STATUS_EFFECT] = damageable.CombatStatsStatusEffects[StatusEffectGroupType.DEBUFF].Count;

			// Collects the indices of non-empty categories. Counts {2,0,3} give [0,2], so each
			// non-empty category is equally likely, whatever its size.
			var effectCount = new List<int>();
			for (var i = 0; i < statusEffects.Length; i++)
			{
				if (statusEffects[i] > 0)
				{
					effectCount.Add(i);
				}
			}

			if (effectCount.Count == 0)
			{
				return false;
			}

			// The integer Random.Range excludes its upper bound, so the result is always a valid
			// index. With [0,2] it yields 0 or 1.
			var randomEffectCount = UnityEngine.Random.Range(0, effectCount.Count);
			var effectIndex = effectCount[randomEffectCount];

			switch (effectIndex)
			{
				case ATTACHED_DAMAGE_SOURCE:
				{
					var effectIndexer = UnityEngine.Random.Range(0, statusEffects[0]);
					damageable.Deattach(damageable.AttachedDamageSources.Collection[effectIndexer]);
					break;
				}

				case DISALLOW_STATUS_EFFECT:
				{
					var effectIndexer = UnityEngine.Random.Range(0, statusEffects[1]);
					damageable.Deattach(damageable.DisallowStatusEffects.Collection[effectIndexer]);
					break;
				}

				case COMBAT_STATUS_EFFECT:
				{
					var effectIndexer = UnityEngine.Random.Range(0, statusEffects[2]);
					damageable.Deattach(damageable.CombatStatsStatusEffects[StatusEffectGroupType.DEBUFF][effectIndexer]);
					break;
				}
			}

			return true;
		}
	}
}
