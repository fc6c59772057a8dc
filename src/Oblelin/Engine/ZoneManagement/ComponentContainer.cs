/*
 * Type-specific list of components behind the non-generic IComponentContainer. The object
 * overloads type-check their argument and log an error instead of adding or removing a mismatched
 * component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.ZoneManagement
{
	internal class ComponentContainer<TComponent> : IComponentContainer
	{
		public Type ComponentType => typeof(TComponent);

		public IReadOnlyList<TComponent> Components => m_components;

		public int Count => m_components.Count;

		public void Add(TComponent component)
		{
			m_components.Add(component);
		}

		public void Remove(TComponent component)
		{
			// List.Remove drops only the first equal entry, so a component added twice needs two
			// removals.
			m_components.Remove(component);
		}

		/// <summary>
		/// Returns the first component and logs a warning when more than one is stored, so callers
		/// expecting a single component notice duplicates.
		/// </summary>
		public bool TryGet(out TComponent component)
		{
			if (m_components.Count > 0)
			{
				if (m_components.Count > 1)
				{
					Debug.LogWarning($"Call to single component TryGet but {m_components.Count} components where found.");
				}
				component = m_components[0];
				return true;
			}
			component = default;
			return false;
		}

		/// <summary>
		/// Hands out the live list even when it is empty, so components is never null here even
		/// though the result is false.
		/// </summary>
		public bool TryGet(out IReadOnlyList<TComponent> components)
		{
			components = m_components;
			return m_components.Count > 0;
		}

		public void Add(object component)
		{
			if (component is TComponent cComponent)
			{
				Add(cComponent);
				return;
			}
			Debug.LogError($"Could not add component, wrong type.(Container type: {ComponentType}, Component type: {component.GetType()}");
		}

		public void Remove(object component)
		{
			if (component is TComponent cComponent)
			{
				Remove(cComponent);
				return;
			}
			Debug.LogError($"Could not add component, wrong type.(Container type: {ComponentType}, Component type: {component.GetType()}");
		}

		private List<TComponent> m_components = new List<TComponent>();
	}
}
