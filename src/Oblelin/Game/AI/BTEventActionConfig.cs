/*
 * Config action that sends one named event string to a list of behavior trees referenced by unique
 * id. Ids that cannot be resolved to a tree component are skipped without error.
 */
using BehaviorDesigner.Runtime;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
	[CreateAssetMenu(menuName = "Oblelin/Config/Actions/BTEventActionConfig")]
	public class BTEventActionConfig : ActionConfig
	{
		[SerializeField] private string m_event;
		/// <summary>
		/// Resolved to tree components only when the action executes.
		/// </summary>
		[SerializeField, Reference]
		private UniqueId[] m_targetBTs;
		public override string GetDescription()
		{
			return "Send event to target behavior trees";
		}

		public override void ExecuteAction()
		{
			foreach (UniqueId bt in m_targetBTs)
			{
				if (bt.TryGetMonoComponent(out BehaviorTree tree))
				{
					tree.SendEvent(m_event);
				}
			}
		}
	}
}
