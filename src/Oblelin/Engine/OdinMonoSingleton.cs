/*
 * Works like MonoSingleton, with the same static slot per T, but on an Odin serialized behaviour
 * and claimed in OnEnable instead of Awake.
 */
using UnityEngine;

using Sirenix.OdinInspector;

namespace Oblelin.Engine
{
	public abstract class OdinMonoSingleton<T> : SerializedMonoBehaviour where T : OdinMonoSingleton<T>
	{
		private static T m_instance;

		public static T Instance { get => m_instance; }

		private void OnEnable()
		{
			// The comparison with this lets the holder be disabled and enabled again without being
			// treated as its own duplicate.
			if (m_instance != null && m_instance != this)
			{
				Destroy(this);
				Debug.LogWarning("OdinMonoSingleton " + m_instance + " is duplicated!");
			}
			else
			{
				m_instance = (T)this;
			}
			OnMonoEnable();
		}

		private void OnDestroy()
		{
			OnMonoDestroy();
			if (m_instance == this)
			{
				// Empty out the static instance reference
				m_instance = null;
			}
		}

		protected virtual void OnMonoEnable()
		{ }

		protected virtual void OnMonoDestroy()
		{ }
	}
}
