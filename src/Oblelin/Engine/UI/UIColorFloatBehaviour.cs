/*
 * Colors a Graphic from a float. The value goes through m_valueCurve, then maps either straight
 * from m_emptyValue to m_fullValue or through the inner color stops between them. Each change
 * kills the running tween, then either sets the color or starts a DOColor tween whose completion
 * is added to the process.
 */
using System;
using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	public class UIColorFloatBehaviour : FloatBehaviour
	{
		[SerializeField] private AnimationCurve m_valueCurve = AnimationCurve.Linear(0f,0f,1f,1f);
		
		[SerializeField] private Graphic m_target;
		[SerializeField] private Color m_emptyValue;
		
		[Serializable]
		private struct InnerValuePair
		{
			public Color InnerColor;
			public float InnerPos;
		}

		[SerializeField] private InnerValuePair[] m_innerValues;

		[SerializeField] private Color m_fullValue;
		[SerializeField] private TweenParameter m_tweenParameter;
		
		private Tween m_tween;
		
		private void Awake()
		{
			if (m_target == null)
				m_target = GetComponent<Graphic>();
		}

		private Color GetTargetValue(float value)
		{
			var lerpT = m_valueCurve.Evaluate(value);

			if (m_innerValues.Length > 0)
				return GetInnerValue(lerpT);
			
			return Color.Lerp(m_emptyValue, m_fullValue, lerpT);
		}

		/// <summary>
		/// Finds the nearest stop below and the nearest above lerpT, defaulting to the empty color
		/// at 0 and the full color at 1, and blends between them; a stop within 0.01 of lerpT is
		/// returned as is. Example: one red stop at 0.5 and lerpT 0.75 blends red into the full
		/// color at t = 0.5.
		/// </summary>
		private Color GetInnerValue(float lerpT)
		{
			var prevDist = 0f;
			var nextDist = 1f;
			var prevColor = m_emptyValue;
			var nextColor = m_fullValue;
			
			foreach (var pair in m_innerValues)
			{
				var pos = pair.InnerPos;
				var cr = pair.InnerColor;
				
				if(Math.Abs(pos - lerpT) < 0.01f)
					return cr;
				
				if (pos < lerpT)
				{
					if (pos > prevDist)
					{
						prevDist = pos;
						prevColor = cr;
					}
				}
				else if (pos > lerpT)
				{
					if (pos < nextDist)
					{
						nextDist = pos;
						nextColor = cr;
					}
				}
			}

			var t = (lerpT - prevDist) / (nextDist - prevDist);
			return Color.Lerp(prevColor, nextColor, t);
		}

		protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			// Killing the previous tween keeps two animations from writing the same color.
			m_tween?.Kill();
			m_tween = null;
			var lerpCr = GetTargetValue(value);
			if (instant)
			{
				m_target.color = lerpCr;
				return;
			}
			m_tween = m_target.DOColor(lerpCr, m_tweenParameter.Duration).ApplyParameter(m_tweenParameter);
			process.Add(m_tween.WaitForCompletion(cancellationToken));
		}

		/// <summary>
		/// Killing without completing leaves the color wherever the tween had reached.
		/// </summary>
		private void OnDisable()
		{
			m_tween?.Kill();
		}
	}
}
