using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	/// <summary>
	/// Scales the transform uniformly between m_start and m_end. Mathf.Lerp clamps the value to
	/// 0..1, and the change applies at once whatever the instant flag or process.
	/// </summary>
	public class FloatScaleBehaviour : FloatBehaviour
	{
		[SerializeField] private float m_start;

		[SerializeField] private float m_end;

		protected override void OnValueChanged(float value, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			transform.localScale = Vector3.one * Mathf.Lerp(m_start, m_end, value);
		}
	}
}
