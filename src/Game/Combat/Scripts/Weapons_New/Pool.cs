using System;
using System.Collections.Generic;

namespace Game.Combat.Scripts.Weapons_New
{
	/// <summary>
	/// Stack-based pool. The paired hash set mirrors the stack so checked pushes can reject
	/// duplicates.
	/// </summary>
	[Serializable]
	public class Pool<T>
	{
		private Stack<T> m_container = new();

		public int Count => m_container.Count;

		/// <summary>
		/// This checks for data integrity before pushing, so pushing the
		/// same element multiple times will do nothing. Slight cost.
		/// </summary>
		public void Push(T obj)
		{
			// Checked and unchecked calls must not be mixed: an unchecked push leaves the set out
			// of sync, letting a duplicate in or keeping a stale entry.
			if (!m_safetyCheck.Add(obj))
				return;

			m_container.Push(obj);
		}

		/// <summary>
		/// Pops an element or creates a new one with the factory when empty,
		/// keeping the integrity check in sync. Slight cost.
		/// </summary>
		public T Pop(in Func<T> factory)
		{
			// The factory result is not added to the set; it only enters once pushed.
			if (m_container.Count == 0)
				return factory.Invoke();

			T obj = m_container.Pop();
			m_safetyCheck.Remove(obj);
			return obj;
		}

		/// <summary>
		/// This pushes without integrity checks, much faster push
		/// but is dangerous to use anywhere. Use it only safe code segments.
		/// </summary>
		public void IgnoreCheckPush(T obj)
		{
			m_container.Push(obj);
		}

		/// <summary>
		/// This pops without integrity checks, much faster pop
		/// but is dangerous to use anywhere. Use it only safe code segments.
		/// </summary>
		public T IgnoreCheckPop(in Func<T> factory)
		{
			return m_container.Count != 0 ? m_container.Pop() : factory.Invoke();
		}

		/// <summary>
		/// This does not clear the container. So be careful.<br></br>
		/// Apply a function to all elements in the pool. <br></br>
		/// For example cleaning references objects that are no longer needed.
		/// </summary>
		public void Reset(in Action<T> reset)
		{
			// Iterates the stack without popping, so objects stay pooled and still count as
			// present for duplicate checks.
			foreach (T obj in m_container)
				reset(obj);
		}

		/// <summary>
		/// Apply a function to all elements in the pool before clear. <br></br>
		/// For example cleaning references to gameobjects before deletion.
		/// </summary>
		public void Clear(in Action<T> clear)
		{
			foreach (T obj in m_container)
				clear(obj);

			m_container.Clear();
			m_safetyCheck.Clear();
		}

		#region Safety Container
		private HashSet<T> m_safetyCheck = new();
		#endregion Safety Container
	}
}
