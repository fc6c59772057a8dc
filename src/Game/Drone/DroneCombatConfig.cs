/*
 * Asset holding a drone's shooting range, kept non-negative in the Inspector.
 */
using UnityEngine;

namespace Game.Drone
{
	[CreateAssetMenu(fileName = "DroneCombatConfig", menuName = "Drone/DroneCombatConfig", order = 0)]
	public class DroneCombatConfig : ScriptableObject
	{
		[SerializeField, Min(0)] private float m_shootRange;
		
		
		public float ShootRange => m_shootRange;
	}
}
