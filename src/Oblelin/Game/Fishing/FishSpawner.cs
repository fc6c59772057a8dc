/*
 * Picks uniformly random points inside the world-space bounds of this object's BoxCollider, which
 * are read once in Awake, so later moves of the collider are not seen.
 */
using UnityEngine;

namespace Oblelin.Game.Fishing
{
	public class FishSpawner : MonoBehaviour
	{
		private BoxCollider m_boxCollider;
		
		private Bounds m_bounds;
		
		private void Awake()
		{
			m_boxCollider = GetComponent<BoxCollider>();
			m_bounds = m_boxCollider.bounds;
		}

		public Vector3 GetRandomPoint()
		{
			var randomX = Random.Range(m_bounds.min.x, m_bounds.max.x);
			var randomY = Random.Range(m_bounds.min.y, m_bounds.max.y);
			var randomZ = Random.Range(m_bounds.min.z, m_bounds.max.z);

			return new Vector3(randomX, randomY, randomZ);
		}
	}
}
