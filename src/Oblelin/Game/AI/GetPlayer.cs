using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI {

public class GetPlayer : Conditional

	{

		/// <summary>
		/// The player GameObject that is found.
		/// </summary>
		[SerializeField]
		private SharedGameObject m_playerGameObject;

		/// <summary>
		/// The transform of the player GameObject that is found.
		/// </summary>
		[SerializeField]
		private SharedTransform m_playerTransform;

		/// <summary>
		/// Set the Player variable if a player is found. Returns Success.
		/// </summary>
		/// <returns>Success if a player is found, otherwise Failure is returned</returns>
		public override TaskStatus OnUpdate()
		{
			if (Singleton<GameData>.Instance.TryGetPlayer(out var playerGameObject))
			{
				// The player GameObject and its transform are written together, so both shared
				// variables always refer to the same player.
				m_playerGameObject.Value = playerGameObject;
				m_playerTransform.Value = playerGameObject.transform;
				return TaskStatus.Success;
			}
			// The shared variables are left unchanged when no player exists.
			return TaskStatus.Failure;
		}
	}
}
