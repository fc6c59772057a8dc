/*
 * Drives an Image's fill amount by mapping the value into m_range, reversed when m_reverse is set,
 * and tweens it unless instant or the duration is zero. Example: range (0.2, 0.8), reversed, value
 * 0.25 lerps at 0.75 to 0.65.
 */
using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[RequireComponent(typeof(Image))]
	public class UIFiller : FloatBehaviour
	{
		[SerializeField] [HideInInspector] private Image m_target;
		[SerializeField] private Vector2 m_range = new Vector2(0,1f);
		[SerializeField] private bool m_reverse;

		[SerializeField] private TweenParameter m_tween;
		
		private Tween m_currentTween;

		private float GetFillValue(float value)
		{
			return Mathf.Lerp(m_range.x, m_range.y, m_reverse ? 1-value : value);
		}
		
		protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			m_currentTween?.Kill();
			var fill = GetFillValue(value);
			if (instant || m_tween.Duration == 0f)
				m_target.fillAmount = fill;
			else
			{
				m_currentTween = m_target.DOFillAmount(fill, m_tween.Duration)
					.ApplyParameter(m_tween);
				process.Add(m_currentTween.WaitForCompletion(cancellationToken));
			}
		}
		
		private void Awake()
		{
			m_target = GetComponent<Image>();
		}

		private void OnDisable()
		{
			// Completing the tween on disable leaves the fill at its target value rather than
			// mid-way.
			m_currentTween?.Kill(true);
		}
	}
}
