/*
 * Base for views that follow an ISelectionList. Setup swaps the list, subscribes OnSelect if the
 * component is active, then calls Initialize. OnEnable and OnDisable re-bind and release the
 * handler.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	using DG.Tweening.Plugins.Options;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;

	public abstract class SelectionView : MonoBehaviour, ISetupable<ISelectionList>
	{
		[System.Serializable]
		public struct ViewList
		{
			[SerializeField]
			private SelectionView[] m_views;

			public void Setup(ISelectionList list)
			{
				foreach (var v in m_views)
				{
					v.Setup(list);
				}
			}
		}

		private ISelectionList m_list;

		protected ISelectionList List => m_list;

		protected abstract void OnSelect(int index, bool instant);
		protected abstract void Initialize();

		protected virtual void OnEnable()
		{
			Bind();
		}

		protected virtual void OnDisable()
		{
			Release();
		}

		public void Setup(ISelectionList list)
		{
			// Unsubscribing before replacing the list stops the old list from calling this view.
			// An inactive view binds later, in OnEnable.
			Release();
			m_list = list;
			if (isActiveAndEnabled)
			{
				Bind();
			}

			Initialize();
		}

		private void Bind()
		{
			if (m_list != null)
			{
				m_list.OnSelect += OnSelect;
			}
		}

		private void Release()
		{
			if (m_list != null)
			{
				m_list.OnSelect -= OnSelect;
			}
		}
	}
}
