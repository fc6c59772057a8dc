/*
 * Serializable float range that yields a fresh uniform sample between Min and Max on every read,
 * including each implicit conversion to float. The limit-taking constructor orders the ends and
 * clamps them into the limits. A plain float converts into a zero-width range that always samples
 * that value.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class MinMaxRandom
	{
		public float Min => m_min;
		public float Max => m_max;

		[SerializeField] private float m_min;
		[SerializeField] private float m_max;
		[SerializeField] private float m_minLimit = float.MinValue;
		[SerializeField] private float m_maxLimit = float.MaxValue;

		public MinMaxRandom()
		{
		}

		public MinMaxRandom(float minLimit, float maxLimit)
		{
			m_minLimit = minLimit;
			m_maxLimit = maxLimit;
			ValueChanged();
		}

		public static implicit operator float(MinMaxRandom value)
		{
			return value.Random();
		}

		public static implicit operator MinMaxRandom(float value)
		{
			return new MinMaxRandom
			{
				m_min = value,
				m_max = value
			};
		}

		public float Random()
		{
			return UnityEngine.Random.Range(m_min, m_max);
		}

		private void ValueChanged()
		{
			// m_max is computed from the already updated m_min. With both ends at 0 and limits
			// 1..MaxValue, m_min becomes Max(Min(0, 0), 1) = 1 and m_max becomes Min(Max(1, 0),
			// MaxValue) = 1, so the range starts as 1..1.
			m_min = Mathf.Max(Mathf.Min(m_min, m_max), m_minLimit);
			m_max = Mathf.Min(Mathf.Max(m_min, m_max), m_maxLimit);
		}
	}
}
