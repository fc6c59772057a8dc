/*
 * Holds at most one component per type key, a bag read and written through generic methods keyed
 * by type.
 */
using System;
using System.Collections.Generic;

namespace Engine.OperationGraph
{
	public class OperationObject
	{
		private Dictionary<Type, object> m_components;

		public OperationObject(params object[] components)
		{
			m_components = new Dictionary<Type, object>();
			foreach (object c in components)
			{
				// Keys are runtime classes here but typeof(T) elsewhere, so an interface lookup
				// misses constructor-added components; a duplicate class throws.
				m_components.Add(c.GetType(), c);
			}
		}

		public T Get<T>() => (T) m_components[typeof(T)];

		public void Add<T>(T value) => m_components.Add(typeof(T), value);

		public void Set<T>(T value) => m_components[typeof(T)] = value;

		public void Remove<T>() => m_components.Remove( typeof(T) );

		public bool Contains<T>() => m_components.ContainsKey(typeof(T));
	}
}
