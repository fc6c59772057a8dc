/*
 * Writes a float to an Animator parameter. A value arriving before this component's Awake is held
 * by a coroutine until Awake has run. An instant change then steps the Animator by ten seconds so
 * it reaches its new state at once. DefaultExecutionOrder(100) orders this script's events after
 * those of default-order scripts.
 */
using System.Collections;
using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[DefaultExecutionOrder(100)]
	public class UIFloatAnimatorParameter : FloatBehaviour
	{
		[SerializeField] private Animator m_animator;
		[SerializeField] private AnimatorParameter m_parameter;

		private bool m_didAwake;
		
		private void Awake()
		{
			m_didAwake = true;                                   
		}

		protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			if (m_didAwake)
			{
				m_animator.SetFloat(m_parameter, value);

				if (instant)
					m_animator.Update(10f);

				return;
			}
			
			StartCoroutine(DelaySet(value, instant));
		}

		private IEnumerator DelaySet(float value, bool instant)
		{
			yield return new WaitUntil(() => m_didAwake);
			
			m_animator.SetFloat(m_parameter, value);

			if (instant)
				m_animator.Update(10f);
		}
	}
}
