/*
 * Scene-wide singleton that tracks which AI characters are in combat, how many of each archetype
 * there are, and which action each creature is performing. EnterCombat and LeaveCombat maintain
 * the character set, the archetype counts and the creature-to-action map. SetCreatureAction moves
 * a creature between the per-action sets. OnAwake must run before any action is set, because it
 * creates one set and one global counter for each value in the action config.
 * GetCurrentActionCount adds the creatures in an action's set to that action's global counter. The
 * character set also drives the bulk disabling and re-enabling of AI.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using UnityEngine;

namespace Oblelin.Game.AI
{
	public class CombatManager : MonoSingleton<CombatManager>
	{
		private HashSet<Transform> m_hostiles = new HashSet<Transform>();
		/// <summary>
		/// Kept in step with m_creatureToAction: a creature sits only in the set for its current
		/// action, and never in a set for action 0.
		/// </summary>
		private Dictionary<int, HashSet<Transform>> m_actionToCreatures = new Dictionary<int, HashSet<Transform>>();
		private Dictionary<Transform, int> m_creatureToAction = new Dictionary<Transform, int>();
		/// <summary>
		/// Per-action counts changed only through IncreaseGlobal and DecreaseGlobal, independent of
		/// any creature.
		/// </summary>
		private Dictionary<int, int> m_globalActions = new Dictionary<int, int>();
		private HashSet<AICharacterLogic> m_characters = new HashSet<AICharacterLogic>();
		private Dictionary<AIArchetype, int> m_creatureArchetypes = new Dictionary<AIArchetype, int>();

		public IReadOnlyCollection<AICharacterLogic> Characters => m_characters;

		/// <summary>
		/// True when every other archetype has a zero count. This includes the case where nothing
		/// is counted at all.
		/// </summary>
		public bool IsOnlyArchetype( AIArchetype archetype ) => !m_creatureArchetypes.Any( x => x.Key != archetype && x.Value > 0 );
		/// <summary>
		/// Unlike IsOnlyArchetype, this counts only characters whose ThreatManager reports
		/// threatened. Characters with no threat manager are ignored.
		/// </summary>
		public bool IsOnlyArchertypeInCombat(AIArchetype archetype)
		{
			foreach ( AICharacterLogic character in m_characters )
			{
				if ( character.Config.Archetype != archetype )
				{
					var threatManager = character.ThreatManager;
					if ( threatManager != null && threatManager.Threatened )
						return false;
				}
			}
			return true;
		}
		public int GetCreatureCount(AIArchetype archetype)
		{
			if ( m_creatureArchetypes.TryGetValue( archetype, out int value ) )
				return value;
			return 0;
		}

		public void EnterCombat( AICharacterLogic character )
		{
			// An action already recorded by SetCreatureAction is kept; action 0 means
			// no action.
			if ( !m_creatureToAction.ContainsKey( character.transform ) )
				m_creatureToAction.Add( character.transform, 0 );
			m_characters.Add( character );

			var archetype = character.Config.Archetype;
			if ( m_creatureArchetypes.TryGetValue( archetype, out int value ) )
				m_creatureArchetypes[archetype] = ++value;
			else
				m_creatureArchetypes[archetype] = 1;
		}

		/// <summary>
		/// Removing the creature from its action set first keeps both action maps consistent. The
		/// archetype count stops at zero, so an extra leave never makes it negative.
		/// </summary>
		public void LeaveCombat( AICharacterLogic character )
		{
			if ( m_creatureToAction.TryGetValue( character.transform, out int currentAction ) )
			{
				if ( currentAction != 0 )
					m_actionToCreatures[currentAction].Remove( character.transform );
			}

			m_creatureToAction.Remove( character.transform );
			m_characters.Remove( character );

			var archetype = character.Config.Archetype;
			if ( m_creatureArchetypes.TryGetValue( archetype, out int value ) && value > 0 )
				m_creatureArchetypes[archetype] = --value;
		}

		/// <summary>
		/// Throws if the config lists a value twice, because Dictionary.Add rejects duplicate keys.
		/// </summary>
		protected override void OnAwake()
		{
			base.OnAwake();
			int[] actionValues = ScriptableObjectSingleton<CreatureActionBitMaskConfig>.Get().GetValues();
			foreach ( int value in actionValues )
			{
				m_actionToCreatures.Add( value, new HashSet<Transform>() );
				m_globalActions.Add( value, 0 );
			}
		}

		/// <summary>
		/// Indexing m_actionToCreatures throws for any action value that OnAwake did not register.
		/// </summary>
		public void SetCreatureAction( Transform creature, CreatureActionType action )
		{
			if ( m_creatureToAction.TryGetValue( creature, out int currentAction ) )
			{
				if ( currentAction != 0 )
					m_actionToCreatures[currentAction].Remove( creature );
			}

			if ( (int)action != 0 )
				m_actionToCreatures[action].Add( creature );
			m_creatureToAction[creature] = action;
		}

		/// <summary>
		/// Example: 2 creatures in the set plus a global count of 1 returns 3.
		/// </summary>
		public int GetCurrentActionCount(CreatureActionType action) 
		{
			if((int)action == 0)
				return 0;
			return m_actionToCreatures[action].Count + m_globalActions[action];
		}

		/// <summary>
		/// Throws KeyNotFoundException for a creature that never entered combat and never had an
		/// action set.
		/// </summary>
		public CreatureActionType GetCurrentAction( Transform creature ) => (CreatureActionType)m_creatureToAction[creature];

		public void IncreaseGlobal(CreatureActionType action)
		{
			if ( (int)action == 0 )
				return;

			if(m_globalActions.TryGetValue(action, out int value))
				m_globalActions[action] = ++value;
			else
				m_globalActions[action] = 1;
		}
		/// <summary>
		/// Clamps at zero: a count of 1 drops to 0 and stays 0 on further calls. An unknown action
		/// is recorded as 0.
		/// </summary>
		public void DecreaseGlobal(CreatureActionType action) 
		{
			if((int)action == 0)
				return;

			if(m_globalActions.TryGetValue(action, out int value) && value > 0)
				m_globalActions[action] = --value;
			else
				m_globalActions[action] = 0;
		}

		public void DisableEnemies() 
		{
			foreach(AICharacterLogic logic in m_characters) 
			{
				logic.DisableAI();
			}
		}
		/// <summary>
		/// Dead characters stay disabled. Living ones have their target reset before their AI is
		/// re-enabled.
		/// </summary>
		public void RenableEnemies()
		{
			foreach ( AICharacterLogic logic in m_characters )
			{
				if ( !logic.Damageable.IsDead ) 
				{
					logic.ResetTarget();
					logic.EnableAI();
				}
			}
		}
	}
}
