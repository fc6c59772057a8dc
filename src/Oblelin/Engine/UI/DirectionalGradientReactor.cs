/*
 * Lets a directional gradient react to UI events, and hands instant changes to the data object so
 * both paths use the same values.
 */
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[AddComponentMenu("UI/Reactors/Directional Gradient Reactor")]
	public class DirectionalGradientReactor : TweenReactor<DirectionalGradientData, UIDirectionalGradient>
	{
		protected override void ApplyInstant(DirectionalGradientData data)
		{
			data.ApplyInstant(Target);
		}
	}
}
