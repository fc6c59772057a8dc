/*
 * Holds a character's configuration assets as nested scriptable objects and seeds the character's
 * ECS entity from them. The non-generic base carries what every character shares: level data,
 * combat stats, and an impact effect and sound. The generic subclass adds skill, weapon and
 * non-combat mastery, skill tree and a typed equipment config. InitializeEntity runs
 * SetupEquipment, which gives the entity one empty equipment element per slot and then fills slots
 * from a humanoid's default equipment. CreateActiveSkill is a helper for subclasses that turns a
 * skill slot into a buffer element holding a config id.
 */
using AK.Wwise;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game;
using Oblelin.Game.Character;
using Oblelin.Game.Equipment;
using Game.Character.Scripts.Equipment.Base;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Character.Scripts.Skills.Base;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.VFX;
using Event = AK.Wwise.Event;

namespace Game.Character.Scripts.Base
{
	public abstract class BaseCharacterConfig : NestedScriptableObjectContainer
	{
		[SerializeField, NestedScriptableObject] private LevelDataConfig m_levelDataConfig;
		[SerializeField] private VisualEffect                            m_impactVFX;
		[SerializeField] private Event                                   m_impactEvent;
		[SerializeField, NestedScriptableObject] private CombatStatsConfig m_combatStatsConfig;
		
		public CombatStatsConfig CombatStatsConfig => m_combatStatsConfig;
		public VisualEffect      ImpactVFX         => m_impactVFX;
		public LevelDataConfig   LevelDataConfig   => m_levelDataConfig;
		public Event             ImpactEvent       => m_impactEvent;
	}
	
	public abstract class BaseCharacterConfig<TEquipment> : BaseCharacterConfig where TEquipment : BaseEquipmentLogicConfig
	{
		               [SerializeField, NestedScriptableObject] private BaseSkillLogicConfig m_skillLogicConfig;
		               [SerializeField, NestedScriptableObject] private WeaponMasteryConfig m_weaponMasteryConfig;
		[SerializeField, NestedScriptableObject] private NonCombatMasteryConfig m_nonCombatMasteryConfig;
		[SerializeField, NestedScriptableObject] private SkillTreeConfig m_skillTreeConfig;
		[SerializeField, NestedScriptableObject] private TEquipment m_equipmentConfig;
		
		public BaseSkillLogicConfig SkillConfig => m_skillLogicConfig;
		public WeaponMasteryConfig WeaponMasteryConfig => m_weaponMasteryConfig;
		public NonCombatMasteryConfig NonCombatMasteryConfig => m_nonCombatMasteryConfig;
		public SkillTreeConfig SkillTreeConfig => m_skillTreeConfig;
		public TEquipment EquipmentConfig => m_equipmentConfig;
		
		/// <summary>
		/// Turns the slot into its integer index and reads that entry of configs. An array too
		/// short for the index, or a null entry, yields ConfigId.Empty instead of throwing: for
		/// slot index 2 and a two-element array, 2 &lt; 2 is false, so the slot stays empty.
		/// </summary>
		protected ActiveSkillBufferData CreateActiveSkill(SkillSlot slot, BaseActiveSkillConfig[] configs)
		{
			ConfigId configId;

			var index = EnumTraits<SkillSlot>.ToInt(slot);
			if (configs.Length > index && configs[index] != null)
				configId = configs[index].Id;
			else
				configId = ConfigId.Empty;

			return new ActiveSkillBufferData
			{
				ConfigID = configId
			};
		}

		/// <summary>
		/// An override that skips the base call leaves the entity without an equipment buffer.
		/// </summary>
		public virtual void InitializeEntity(Entity entity)
		{
			SetupEquipment(entity);
		}
		
		public virtual void SetupEquipment(Entity entity)
		{
			var equipmentBuffer = ECS.EntityManager.AddBuffer<EquipmentBufferData>(entity);
			// Adds one element per slot value, each empty, tagged with the container index for its
			// slot.
			foreach (var slot in EnumTraits<EquipmentSlot>.Values)
				equipmentBuffer.Add(new EquipmentBufferData { ConfigID = ConfigId.Empty, ContainerIndex = EquipmentUtil.GetContainerIndex(slot) });
			// A humanoid starts with its equipment config's default equipment in its slots.
			if (m_equipmentConfig is BaseHumanoidEquipmentLogicConfig humanoid)
			{
				// Later entries overwrite earlier ones that name the same slot.
				foreach (var data in humanoid.DefaultEquipment)
				{
					// Indexes the buffer by the slot's integer value, so buffer positions must
					// line up with slot values as the loop above builds them.
					var element = equipmentBuffer[(int)data.Slot];
					element.ConfigID = data.Config.Id;
					// Buffer elements are struct copies, so the changed element must be written
					// back or the new id is lost.
					equipmentBuffer[(int)data.Slot] = element;
				}
			}
		}
	}
}
