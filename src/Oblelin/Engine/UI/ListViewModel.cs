/*
 * Mirrors a list model as a row of prefab instances inside a ListView, padded with blank filler
 * instances up to a minimum count. The constructor builds and sets up every instance, then
 * registers on the model at priority int.MaxValue so it is notified after listeners with lower
 * keys; Dispose unregisters. The model's add, remove and move notifications then keep m_instances
 * in step with the ListView's children by sibling index, and each instance's
 * ListViewModelEventProvider announces what happened to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	
	public class ListViewModel<TPrefab, TData>: IListViewModel, IListModelListener<TData> where TPrefab: Component
	{	
		/// <summary>
		/// Called with an instance, its position and whether it is a filler with no model item
		/// behind it.
		/// </summary>
		public delegate void Setup(TPrefab instance, int index, bool empty);
		private readonly List<(TPrefab instance, ListViewModelEventProvider eventProvider)> m_instances = new ();
		private readonly SetupData m_data;
		public TPrefab this[int index] => m_instances[index].instance;
		
		/// <summary>
		/// Instances below this index show model items; the rest are fillers.
		/// </summary>
		private int m_nonEmptyInstanceCount = 0;
		
		public ListViewModel(SetupData data)
		{
			m_data = data;
			m_data.ListView.Clear();
			// For example, 3 items with EmptyFill 5 make 5 instances, indices 3 and 4 being
			// fillers cleared at once without animation.
			var length = Mathf.Max(m_data.List.Count, m_data.EmptyFill);
			for (int i = 0; i < length; i++)
			{
				var instance = m_data.ListView.Add(m_data.Prefab);
				var eventProvider = instance.gameObject.AddOrGet<ListViewModelEventProvider>();
				eventProvider.TriggerCreated();
				m_instances.Add((instance, eventProvider));
				instance.transform.SetSiblingIndex(i);
				if(i < m_data.List.Count)
				{
					m_data.SetupFunc(instance, i, false);
					instance.ISetup(new DataListIndex(){ Index = i });
				}
				else
				{
					m_data.SetupFunc(instance, i, true);
					instance.ISetup(new DataListIndex() { Index = i });
					instance.IClear(true, AnimationFactory.None);
				}
			}

			m_nonEmptyInstanceCount = m_data.List.Count;
			
			m_data.List.Register(this, int.MaxValue);			
		}
		
		public void Dispose()
		{
			m_data.List.Release(this);			
		}	
		
		void IListModelListener<TData>.OnAdded(TData data)
		{
			// A filler is reused when one exists: with 3 items and 5 instances, adding fills index
			// 3 and creates nothing.
			if(m_nonEmptyInstanceCount < m_instances.Count)
			{
				m_data.SetupFunc(m_instances[m_nonEmptyInstanceCount].instance, m_nonEmptyInstanceCount, false);
				m_instances[m_nonEmptyInstanceCount].eventProvider.TriggerAdd();
				m_nonEmptyInstanceCount++;
				return;
			}
			
			var instance = m_data.ListView.Add(m_data.Prefab);
			var eventProvider = instance.gameObject.AddOrGet<ListViewModelEventProvider>();
			eventProvider.TriggerAdd();
			var index = m_instances.Count;
			m_instances.Add((instance, eventProvider));
			instance.transform.SetSiblingIndex(index);
			m_data.SetupFunc(instance, index, false);
			instance.ISetup(new DataListIndex() { Index = index });
			m_nonEmptyInstanceCount++;
		}

		void IListModelListener<TData>.OnRemoved(TData data, int index)
		{
			m_instances[index].eventProvider.TriggerRemoved();
			m_data.ListView.Remove(m_instances[index].instance);
			m_instances.RemoveAt(index);
			
			m_nonEmptyInstanceCount--;
			// Tops the row back up to EmptyFill with a cleared filler; its sibling position is
			// fixed by the loop below.
			if(m_instances.Count < m_data.EmptyFill)
			{
				var addedInstance = m_data.ListView.Add(m_data.Prefab);
				
				addedInstance.IClear(true, AnimationFactory.None);
				addedInstance.transform.SetSiblingIndex(m_instances.Count - 1);
				
				var eventHandler = addedInstance.gameObject.AddOrGet<ListViewModelEventProvider>();
				eventHandler.TriggerCreated();
				
				m_instances.Add((addedInstance,eventHandler));
			}

			// Every instance after the removed one shifts down, so all are set up again, those at
			// or past the data count as fillers.
			for (int i = 0; i < m_instances.Count; i++)
			{
				m_data.SetupFunc(m_instances[i].instance, i, i >= m_nonEmptyInstanceCount);
				m_instances[i].instance.ISetup(new DataListIndex() { Index = i });
				m_instances[i].instance.transform.SetSiblingIndex(i);
			}
		}

		void IListModelListener<TData>.OnMoved(TData data, int from, int to)
		{
			if(from == to) return;
			var value = m_instances[from];
			m_instances.RemoveAt(from);
			m_instances.Insert(to, value);
			value.eventProvider.TriggerMoved();

			// Fillers keep their filler state and only get new indexes and sibling positions.
			for (int i = 0; i < m_instances.Count; i++)
			{
				if(i < m_nonEmptyInstanceCount)
				{
					m_data.SetupFunc(m_instances[i].instance, i, false);
				}
				
				m_instances[i].instance.ISetup(new DataListIndex() { Index = i });
				m_instances[i].instance.transform.SetSiblingIndex(i);
			}
		}

		public void Update(int index)
		{
			if (index < m_nonEmptyInstanceCount)
			{
				m_data.SetupFunc(m_instances[index].instance, index, false);
			}
		}

		void IListViewModel.SetIndexes(Func<int, int> getIndex)
		{
			for (int i = 0; i < m_instances.Count; i++)
			{
				m_instances[i].instance.ISetup(new DataListIndex() { Index = getIndex(i) });
			}
		}
		
		public struct SetupData
		{
			public ListView ListView;
			public TPrefab Prefab;
			public IListModel<TData> List;
			public int EmptyFill;
			public Setup SetupFunc;
		}
	}
}
