using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	/// <summary>
	/// Sets only the alpha of a Graphic, reading it from m_alphaCurve at the given value, either at
	/// once with the RGB kept or through a DOFade tween added to the process.
	/// </summary>
	public class UIFader : FloatBehaviour
	{
		[SerializeField] private Graphic m_target;

		[SerializeField] private AnimationCurve m_alphaCurve;
		[SerializeField] private TweenParameter m_tweenParameter;

		private Tween m_currentTween;
        
		private void Awake()
		{
			// Always replaces the serialized target with the Graphic on this object.
			m_target = GetComponent<Graphic>();
		}

		private float GetTargetValue(float value)
		{
			return m_alphaCurve.Evaluate(value);
		}

		protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			m_currentTween?.Kill();
			m_currentTween = null;
			if (instant)
			{
				var lerpCr = m_target.color;
				lerpCr.a = GetTargetValue(value);
				m_target.color = lerpCr;
				return;
			}
			m_currentTween = m_target.DOFade(GetTargetValue(value), m_tweenParameter.Duration)
				.ApplyParameter(m_tweenParameter);
			process.Add(m_currentTween.WaitForCompletion(cancellationToken));
		}
	}
}
