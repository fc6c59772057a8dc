/*
 * Base class for components that react to one float value. ChangeValue forwards to OnValueChanged
 * only when the value differs, by Mathf.Approximately, from the last one applied; SetValue forgets
 * the last value first, so it always applies and does so instantly. DispatchList sends one value
 * to a serialized array of behaviours: active, enabled ones animate into one shared animation
 * process whose Wait task is returned, and the rest get SetValue so they already hold the value
 * when shown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine.General;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	public abstract class FloatBehaviour : MonoBehaviour
	{
		[Serializable]
		[BoxProperty]
		public struct DispatchList
		{
			[SerializeField] private FloatBehaviour[] m_behaviours;

			private void FindInChildren(GameObject source)
			{
				var childList = source.GetComponentsInChildren<FloatBehaviour>();
				m_behaviours = childList;
			}
			
			public Task Dispatch(float value, bool instant = false, CancellationToken cancellationToken = default)
			{
				try
				{
					// Every animating behaviour adds to this one process, and the returned task
					// comes from its Wait.
					var process = AnimationFactory.Create();
					for (var bi = 0; bi < m_behaviours.Length; bi++)
					{
						var behaviour = m_behaviours[bi];
						if (behaviour.gameObject.activeInHierarchy && behaviour.enabled)
							behaviour.ChangeValue(value, instant, process, cancellationToken);
						else
							behaviour.SetValue(value);
					}

					return process.Wait();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}

				return Task.CompletedTask;
			}

			public void Set(float value)
			{
				for (int i = 0, size = m_behaviours.Length; i < size; i++)
				{
					m_behaviours[i].SetValue(value);
				}
			}
		}

		protected abstract void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken);

		/// <summary>
		/// Null means no value has been applied yet, so the next ChangeValue always goes through.
		/// </summary>
		private float? m_previous;
		public float? Previous => m_previous;
		

		public void SetValue(float value)
		{
			m_previous = null;
			ChangeValue(value, true);
		}

		public void ChangeValue(float value)
		{
			ChangeValue(value, true, AnimationFactory.None, default);
		}

		public void ChangeValue(float value, bool instant)
		{
			ChangeValue(value, instant, AnimationFactory.None, default);
		}

		public void ChangeValue(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken = default)
		{
			// Near-equal repeated values are dropped, so redispatching the same value does not
			// restart animations.
			if (!m_previous.HasValue || !Mathf.Approximately(m_previous.Value, value))
			{
				m_previous = value;
				OnValueChanged(value, instant, process, cancellationToken);
			}
		}
	}
}
