/*
 * Keeps one component of each type T in a static slot. The first to awake claims it, and a later
 * one is logged and has its component destroyed.
 */
using UnityEngine;

namespace Oblelin.Engine
{
	public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
	{
		private static T m_instance;

		public static T Instance { get => m_instance; }

		protected void Awake()
		{
			if (m_instance != null)
			{
				Destroy(this);
				Debug.LogWarning("Singleton " + m_instance + " is duplicated!");
			}
			else
			{
				m_instance = (T)this;
			}
			OnAwake();
		}

		protected void OnDestroy()
		{
			// The hook runs before the slot is cleared, so Instance still returns this object
			// inside OnMonoDestroy.
			OnMonoDestroy();
			if (m_instance == this)
			{
				// Empty out the static instance reference
				m_instance = null;
			}
		}

		protected virtual void OnAwake()
		{}

		protected virtual void OnMonoDestroy()
		{}
	}
}
