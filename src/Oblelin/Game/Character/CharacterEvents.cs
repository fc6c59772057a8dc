/*
 * Shared static event channels for character lifecycle, progression and stat changes; publishers
 * and listeners reference the same single instance of each. EventBusEvent instances carry a
 * payload such as a character logic, an entity or an (entity, skill) tuple. ContextOnlyEvent
 * instances carry no payload, or a BaseCharacterLogic in the generic form.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.UI;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.General.Scripts.Player.Base;
using Unity.Entities;

namespace Oblelin.Game.Character
{
	public static class CharacterEvents
	{
		public static readonly EventBusEvent<AttributePointChangeData> ATTRIBUTES_POINTS_TEMPORARY_CHANGED = new EventBusEvent<AttributePointChangeData>();
		public static readonly ContextOnlyEvent ATTRIBUTES_POINTS_TEMPORARY_CHANGE_REMOVED = new ContextOnlyEvent();

		public static readonly EventBusEvent<(Entity entity, BaseCharacterLogic logic)> SPAWN = new EventBusEvent<(Entity entity, BaseCharacterLogic logic)>();
		public static readonly EventBusEvent<BaseCharacterLogic> READY = new EventBusEvent<BaseCharacterLogic>();
		public static readonly EventBusEvent<BaseCharacterLogic> DEATH = new EventBusEvent<BaseCharacterLogic>();
		public static readonly EventBusEvent<BaseCharacterLogic> HIDE = new EventBusEvent<BaseCharacterLogic>();
		public static readonly EventBusEvent<BaseCharacterLogic> SHOW = new EventBusEvent<BaseCharacterLogic>();

		public static readonly EventBusEvent<Entity> LEVEL_CHANGED = new EventBusEvent<Entity>();
		/// <summary>
		/// The tuple type in the constructor has no element names; the declared field type supplies
		/// the names player and skill.
		/// </summary>
		public static readonly EventBusEvent<(Entity player, SkillNodeConfig skill)> SKILL_LEARNED = new EventBusEvent<(Entity, SkillNodeConfig)>();

		public static readonly ContextOnlyEvent ATTRIBUTES_MODIFIED = new ContextOnlyEvent();
		public static readonly ContextOnlyEvent FORCE_UPDATE_STATS = new ContextOnlyEvent();

		public static readonly ContextOnlyEvent ACTIVE_SKILLS_CHANGED = new ContextOnlyEvent();

		public static readonly ContextOnlyEvent REMOVE_CURRENT_SKILLS = new ContextOnlyEvent();

		public static readonly ContextOnlyEvent<BaseCharacterLogic> STATS_UPDATED = new ContextOnlyEvent<BaseCharacterLogic>();
		public static readonly ContextOnlyEvent<BaseCharacterLogic> INITIAL_STATS_UPDATED = new ContextOnlyEvent<BaseCharacterLogic>();
	}
}
