/*
 * MonoBehaviour between game code and a Behavior Designer tree. The tree's external behavior is
 * picked from m_externalTrees by AI type, either on first access to BehaviorTree or at once
 * through SetAIType. Until the tree reports OnBehaviorLoad, SetVariable and SetVariableValue queue
 * their input in two dictionaries. The load callback replays both queues, applies the
 * inspector-defined built-in variables and empties the queues. A confusion event on this
 * GameObject clears the current target.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.Tooling;
using UnityEngine;
using EventBus = Oblelin.Engine.Events.EventBus;


namespace Oblelin.Game.AI
{
	public class BehaviorTreeManager : MonoBehaviour
	{
		/// <summary>
		/// These names must match shared variable names defined in the external trees; a missing
		/// name finds nothing.
		/// </summary>
		public const string SHARED_CHARACTER_NAME = "Character";
		public const string SHARED_MOVEMENT_LOGIC_NAME = "MovementLogic";
		public const string SHARED_STUN_NAME = "Stun";
		public const string SHARED_STATUS_EFFECT_TIME_NAME = "StatusEffectTime";
		public const string SHARED_ATTRACTION_POINT_NAME = "AttractionPoint";
		public const string SHARED_TARGET_NAME = "Target";
		public const string SHARED_HQ_NAME = "HQ";
		public const string SHARED_CHAMPION_NAME = "IsChampion";

		[System.Serializable]
		public class SharedVariableInfo
		{
			[SerializeField] 
			private string m_name;
			public string Name => m_name;
			
			[SerializeReference]
			private SharedVariable m_variable;
			public SharedVariable Variable => m_variable;
		}
		
		[SerializeField]
		private BehaviorAIType m_aiType;
		public BehaviorAIType AIType => m_aiType;

		[SerializeField]
		private BehaviorTree m_behaviorTree;
		public BehaviorTree BehaviorTree
		{
			get
			{
				// Runs once and fills ExternalBehavior only if none is assigned, so a behavior set
				// in the inspector or by SetAIType is kept.
				if (!m_aiSetup)
				{
					if (m_behaviorTree.ExternalBehavior == null)
					{
						// Example: if m_aiType casts to 2, the third entry of m_externalTrees is
						// used, so the array must follow the BehaviorAIType order.
						m_behaviorTree.ExternalBehavior = m_externalTrees[(int)m_aiType];
					}

					m_aiSetup = true;
				}
				return m_behaviorTree;
			}
		}

		[SerializeField, EnumArray(typeof(BehaviorAIType))]
		private ExternalBehavior[] m_externalTrees;

		[SerializeField]
		private List<SharedVariableInfo> m_builtInVariables;
		
		private Dictionary<string, SharedVariable> m_variables = new();
		private Dictionary<string, object> m_variableValues = new();

		private bool m_aiSetup = false; 
		private bool m_loaded = false;

		private void Awake()
		{
			m_behaviorTree.OnBehaviorLoad += OnBehaviorLoad;
			
			
			EventBus.WithContext(gameObject).AddListener<bool>(AICharacterEvents.ON_CONFUSION, OnConfusion);
		}

		private void OnDestroy()
		{
			m_behaviorTree.OnBehaviorLoad -= OnBehaviorLoad;
			
			
			EventBus.WithContext(gameObject).RemoveListener<bool>(AICharacterEvents.ON_CONFUSION, OnConfusion);
		}
		
		/// <summary>
		/// The flag is ignored: both entering and leaving confusion drop the target.
		/// </summary>
		private void OnConfusion(bool isConfused)
		{
			SetVariableValue(SHARED_TARGET_NAME, null);
		}

		private void OnBehaviorLoad(Behavior behavior)
		{
			m_loaded = true;
			
			m_behaviorTree.AsynchronousLoad = false;

			foreach (var kv in m_variables)
			{
				m_behaviorTree.SetVariable(kv.Key, kv.Value);
			}
			
			foreach (var kv in m_variableValues)
			{
				m_behaviorTree.SetVariableValue(kv.Key, kv.Value);
			}

			// Built-in values are applied after the queued ones, so they win for the same name.
			foreach (var variable in m_builtInVariables)
			{
				BehaviorTree.SetVariableValue(variable.Name, variable.Variable.GetValue());
			}
			
			m_variables.Clear();
			m_variableValues.Clear();
		}

		public void SetAIType(BehaviorAIType aiType)
		{
			m_aiType = aiType;
			m_behaviorTree.ExternalBehavior = m_externalTrees[(int)m_aiType];
			m_aiSetup = true;
		}
		
		public void EnableAI()
		{
			BehaviorTree.EnableBehavior();
		}
		
		public void DisableAI()
		{
			BehaviorTree.DisableBehavior();
		}

		public void CleanupVariables()
		{
			// The direct cast throws if the variable under that name is another shared type.
			SharedAttractionPoint varAttraction = (SharedAttractionPoint)BehaviorTree.GetVariable(SHARED_ATTRACTION_POINT_NAME);
			if (varAttraction != null && varAttraction.Value != null)
			{
				varAttraction.Value.Release(gameObject);
			}
		}

		/// <summary>
		/// Writes straight to the tree, bypassing the pre-load queue.
		/// </summary>
		public void Stun(float duration)
		{
			BehaviorTree.SetVariableValue(SHARED_STUN_NAME, true);
			BehaviorTree.SetVariableValue(SHARED_STATUS_EFFECT_TIME_NAME, duration);
		}

		public void SetVariable(string name, SharedVariable item)
		{
			// Before load, a second call with the same name replaces the queued entry.
			if (!m_loaded)
			{
				m_variables[name] = item;
				return;
			}

			BehaviorTree.SetVariable(name, item);
		}
		
		public void SetVariableValue(string name, object value)
		{
			if (!m_loaded)
			{
				m_variableValues[name] = value;
				return;
			}

			BehaviorTree.SetVariableValue(name, value);
		}



		public bool TryGetVariable<T>(string name, out T var)
		{
			// Before load only SetVariable entries are searched; values queued by SetVariableValue
			// are not seen, so the call returns false for them.
			if (!m_loaded)
			{
				if (m_variables.TryGetValue(name, out SharedVariable variable))
				{
					object value = variable.GetValue();
					if (value is T tValue)
					{
						var = tValue;
						return true;
					}
				}

				var = default;
				return false;
			}
			
			SharedVariable variable2 = BehaviorTree.GetVariable(name);
			if (variable2 != null)
			{
				object value = variable2.GetValue();
				if (value is T tValue)
				{
					var = tValue;
					return true;
				}
			}

			var = default;
			return false;
		}

		public void ResetTarget()
		{
			BehaviorTree.SetVariableValue(SHARED_TARGET_NAME, null);
		}
	}
}
