/*
 * Animator state behaviour that passes its serialized motion type to the assigned handler when its
 * state is entered and exited. Creature is called without a null check, so it must be set
 * beforehand.
 */
using UnityEngine;
using Oblelin.Game.AI;

namespace Oblelin.Game.AI
{
	public class CreatureStateBehaviour : StateMachineBehaviour
	{
		public ICreatureAnimationStateHandler Creature {  get; set; }
		[SerializeField] private CreatureMotionType m_state;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateEnter( animator, stateInfo, layerIndex );

			Creature.OnStateEnter( m_state );
		}

		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			base.OnStateExit( animator, stateInfo, layerIndex );

			Creature.OnStateExit( m_state );
		}
	}
}
