/*
 * Keeps an ordered array of waypoint transforms that can be appended to, removed by index, or
 * rebuilt from this object's children in hierarchy order; Unity's Reset callback does the rebuild.
 */
using UnityEngine;
using System;
using System.Linq;

namespace Oblelin.Game.Combat.Missions
{
	public class EscortPath : MonoBehaviour
	{
		[SerializeField] private Transform[] m_waypoints;
		public Transform[] Waypoints => m_waypoints;

		public void AddWaypoint(Transform waypoint)
		{
			Array.Resize(ref m_waypoints, m_waypoints.Length + 1);
			m_waypoints[m_waypoints.Length - 1] = waypoint;
		}

		public void RemoveWaypoint(int index)
		{
			// Destroys the waypoint's GameObject at once, then keeps every entry whose index
			// differs.
			DestroyImmediate(m_waypoints[index].gameObject);
			m_waypoints = m_waypoints.Where((source, a) => a != index).ToArray();
		}

		public void ResetWaypoints()
		{
			m_waypoints = new Transform[transform.childCount];
			for (var i = 0; i < transform.childCount; i++)
			{
				m_waypoints[i] = transform.GetChild(i);
			}
		}

		public void Reset()
		{
			ResetWaypoints();
		}
	}
}
