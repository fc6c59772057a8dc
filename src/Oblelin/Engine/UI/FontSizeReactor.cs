/*
 * Animates the font size of TextMeshPro text for UI events. The data tweens from the current size
 * to the stored size, and the reactor's instant path sets that size directly.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class FontSizeTween : TweenReactorData<TMP_Text>
	{
		[SerializeField]
		private float m_fontSize;

		public float FontSize
		{
			get
			{
				return m_fontSize;
			}
		}

		public override Tween Get(TMP_Text target)
		{
			var tweenerCore = target.DOFontSize(m_fontSize, m_parameter.Duration);
			// The shared tween parameter sets the rest of the tween's settings after the tween is
			// created.
			m_parameter.ApplyTo(tweenerCore);
			return tweenerCore;
		}
	}
	[AddComponentMenu("UI/Reactors/Font Size Reactor")]
	public class FontSizeReactor : TweenReactor<FontSizeTween, TMP_Text>, ITweenReactor
	{
		protected override void ApplyInstant(FontSizeTween data)
		{
			// Jumps to the end value the tween would reach, skipping any easing or loop settings.
			Target.fontSize = data.FontSize;
		}
	}
}
