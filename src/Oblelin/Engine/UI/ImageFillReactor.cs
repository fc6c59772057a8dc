/*
 * Animates an Image's fill amount for UI events. The tween always ends at the stored fill. Only
 * when looping is on does it also restart from a stored origin, so each loop runs origin to end,
 * for example 0 to 1, instead of from the current fill.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class ImageFillTween : TweenReactorData<Image>
	{
		[SerializeField]
		private float m_originFill;

		[SerializeField]
		private float m_endFill;

		public float EndFill
		{
			get
			{
				return m_endFill;
			}
		}

		public override Tween Get(Image target)
		{
			var tweenerCore = target.DOFillAmount(m_endFill, m_parameter.Duration);
			if (m_parameter.UseLoop)
			{
				// Without looping, the tween starts from whatever fill the image has now, so an
				// interrupted transition carries on smoothly.
				tweenerCore.ChangeStartValue(m_originFill);
			}
			tweenerCore.ApplyParameter(m_parameter);
			return tweenerCore;
		}
	}
	[AddComponentMenu("UI/Reactors/Image Fill Reactor")]
	public class ImageFillReactor : TweenReactor<ImageFillTween, Image>, ITweenReactor
	{
		protected override void ApplyInstant(ImageFillTween data)
		{
			// Skips the origin value, since only the end fill matters for an immediate change.
			Target.fillAmount = data.EndFill;
		}

	}
}
