/*
 * Asset created from the editor menu that lists mission prefabs, exposed as an array property.
 */
using UnityEngine;

namespace Game.Missions
{
	[CreateAssetMenu(fileName = "MissionCreateConfig", menuName = "Oblelin/MissionGenerator/MissionCreateConfig", order = 0)]
	public class MissionCreateConfig : ScriptableObject
	{
		[SerializeField] private GameObject[] m_prefabs;

		public GameObject[] Prefabs
		{
			get => m_prefabs;
		}
	}
}
