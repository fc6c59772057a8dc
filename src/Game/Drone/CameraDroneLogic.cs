/*
 * Moves a camera drone each frame, following or patrolling as DroneState selects, then turns it to
 * face the player. Init needs Owner and Config set first, since it gives both logics the owner's
 * transform and their configs. Patrol and Follow only switch the state.
 */
using General.DataStructures;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Drone
{
	public class CameraDroneLogic : MonoBehaviour
	{
		[SerializeField] private DroneMovementLogic m_movementLogic;
		[SerializeField] private DroneRotateLogic   m_rotateLogic;
		
		public DroneState             DroneState { get; private set; }
		public CameraDroneConfig  Config     { get; set; }
		public MapNullable<BaseCharacterLogic> Owner { get; set; }
		
		public void Init()
		{
			m_movementLogic.FollowTarget = Owner.Value.transform;
			m_movementLogic.Config       = Config.DroneMovementConfig;
			
			m_rotateLogic.FollowTarget = Owner.Value.transform;
			m_rotateLogic.Config       = Config.DroneRotateConfig;
		}
		
		public void Update()
		{
			// A state other than Normal or Patrol skips movement, but the drone still turns to
			// face the player below.
			switch (DroneState)
			{
				case DroneState.Normal:
					m_movementLogic.MoveFollow();
					break;
				case DroneState.Patrol:
					m_movementLogic.MovePatrol();
					break;
			}
			
			m_rotateLogic.FaceToPlayer();
		}
		
		public void Patrol() => DroneState = DroneState.Patrol;
		public void Follow() => DroneState = DroneState.Normal;
	}
}
