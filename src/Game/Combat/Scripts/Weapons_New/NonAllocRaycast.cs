/*
 * Runs Unity physics queries into preallocated buffers and accumulates the hit colliders into a
 * reusable, deduplicated result list. Every query method appends to the same results, so casts and
 * overlaps can be combined before reading. A collider found by more than one query keeps only its
 * first entry. The usage cycle is Clear, run queries, optionally Sort, then read the first Count
 * entries of Results. DEFAULT is one shared instance with 32-slot buffers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
	public class NonAllocRaycast
	{
		public class Data
		{
			public Collider Collider { get; set; }
			public Vector3 Point { get; set; }
			public float Distance { get; set; }
		}

		public static readonly NonAllocRaycast DEFAULT = new NonAllocRaycast(DEFAULT_SIZE);
		/// <summary>
		/// A field-less struct, so its default value is already a usable comparer.
		/// </summary>
		private static readonly DistanceComparer DISTANCE_COMPARER = default;
		private const int DEFAULT_SIZE = 32;
		private HashSet<Collider> m_check;
		private Collider[] m_nonAllocCollider { get; }
		/// <summary>
		/// Data objects are created once and rewritten in place, so an entry read from Results
		/// changes when a later query reuses its slot; copy the values to keep them.
		/// </summary>
		private Data[] m_results;
		private RaycastHit[] m_nonAllocRay { get; }
		private RaycastHit[] m_nonAllocSphere { get; }
		public int Count { get; private set; }
		/// <summary>
		/// Exposes the whole array, 128 entries whatever the hit count; only indices below Count
		/// hold current hits.
		/// </summary>
		public IReadOnlyList<Data> Results => m_results;
		public bool NotEmpty => Count > 0;
		public bool Empty => Count == 0;

		public NonAllocRaycast(int nonAllocLength)
		{
			m_check = new HashSet<Collider>();
			// Results always have 128 slots, independent of nonAllocLength. Each buffer of
			// nonAllocLength caps how many hits one query can return, e.g. 32 for DEFAULT.
			m_results = new Data[128];
			for (int i = 0; i < m_results.Length; i++)
				m_results[i] = new Data();

			m_nonAllocCollider = new Collider[nonAllocLength];
			m_nonAllocRay = new RaycastHit[nonAllocLength];
			m_nonAllocSphere = new RaycastHit[nonAllocLength];
		}

		public void Clear()
		{
			// Resetting m_check together with Count lets colliders from the previous batch be
			// added again; the Data objects stay and are overwritten.
			m_check.Clear();
			Count = 0;
		}

		private bool Add(RaycastHit hit)
		{
			return Add(hit.collider, hit.point, hit.distance);
		}

		private bool Add(Collider collider, Vector3 point, float distance)
		{
			// HashSet.Add returns false for a collider already recorded since the last Clear, so
			// the first query that found it keeps its entry.
			if (!m_check.Add(collider))
				return false;

			m_results[Count].Collider = collider;
			m_results[Count].Point = point;
			m_results[Count].Distance = distance;
			Count++;
			return true;
		}

		#region NonAlloc
		public void SphereOverlap(Vector3 position, float radius, LayerMask layerMask)
		{
			// Trigger colliders are ignored here and in every query below. Overlaps give no
			// contact point, so the query origin is stored as Point, and Distance is measured to
			// the collider's transform position rather than its surface.
			int length = Physics.OverlapSphereNonAlloc(position, radius, m_nonAllocCollider, layerMask, QueryTriggerInteraction.Ignore);
			for (int i = 0; i < length; i++)
			{
				Collider collider = m_nonAllocCollider[i];
				Add(collider, position, Vector3.Distance(position, collider.gameObject.transform.position));
			}
		}

		public void SphereCast(Vector3 position, Vector3 direction, float radius, float magnitude, LayerMask layerMask)
		{
			int length = Physics.SphereCastNonAlloc(position, radius, direction, m_nonAllocSphere, magnitude, layerMask, QueryTriggerInteraction.Ignore);
			// Casts store each hit's own contact point and distance.
			for (int i = 0; i < length; i++)
				Add(m_nonAllocSphere[i]);
		}

		public void RayCast(Vector3 position, Vector3 direction, float magnitude, LayerMask layerMask)
		{
			int length = Physics.RaycastNonAlloc(position, direction, m_nonAllocRay, magnitude, layerMask, QueryTriggerInteraction.Ignore);
			for (int i = 0; i < length; i++)
				Add(m_nonAllocRay[i]);
		}

		public void RayCast(Ray ray, float maxDistance, int layerMask)
		{
			// The int mask converts implicitly to LayerMask.
			RayCast(ray.origin, ray.direction, maxDistance, layerMask);
		}
		#endregion NonAlloc

		#region Overlap
		public void RailOverlap(Vector3 startPosition, Vector3 size, Quaternion orientation, LayerMask layerMask)
		{
			Vector3 halfExtents = size * 0.5f;
			// Shifts the box centre half its depth forward along orientation, so its back face
			// sits on startPosition. For example, size (2, 2, 10) gives halfExtents (1, 1, 5) and
			// a centre 5 units ahead.
			int length = Physics.OverlapBoxNonAlloc(startPosition + orientation * new Vector3(0f, 0f, halfExtents.z), halfExtents, m_nonAllocCollider, orientation, layerMask, QueryTriggerInteraction.Ignore);
			for (int i = 0; i < length; i++)
			{
				Collider collider = m_nonAllocCollider[i];
				Add(collider, startPosition, Vector3.Distance(startPosition, collider.gameObject.transform.position));
			}
		}

		public void BoxOverlap(Vector3 center, Vector3 halfExtents, Quaternion orientation, LayerMask layerMask)
		{
			int length = Physics.OverlapBoxNonAlloc(center, halfExtents, m_nonAllocCollider, orientation, layerMask, QueryTriggerInteraction.Ignore);
			for (int i = 0; i < length; i++)
			{
				Collider collider = m_nonAllocCollider[i];
				Add(collider, center, Vector3.Distance(center, collider.gameObject.transform.position));
			}
		}
		#endregion Overlap

		public void Sort()
		{
			// Sorts ascending by Distance over the first Count entries only; slots beyond Count
			// are left untouched.
			Array.Sort(array: m_results, index: 0, length: Count, comparer: DISTANCE_COMPARER);
		}

		public void Sort(IComparer<Data> comparer)
		{
			Array.Sort(array: m_results, index: 0, length: Count, comparer: comparer);
		}

		private struct DistanceComparer : IComparer<Data>
		{
			public int Compare(Data a, Data b)
			{
				return a.Distance.CompareTo(b.Distance);
			}
		}
	}
}
