/*
 * Shows a fractional fill as a row of animated notches. The fill is rounded up to a count of
 * notches, and that many notches from the start are shown. Each shown notch gets one trigger, Low,
 * Med or Full, chosen from the count by two thresholds. The rest of the notches are hidden.
 */
using Oblelin.Engine;
using System.Threading;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	public class NotchFillUI : FloatBehaviour
	{
		private const string LOW = "Low", MED = "Med", FULL = "Full";
		private static readonly int m_lowHash = Animator.StringToHash(LOW), m_medHash = Animator.StringToHash(MED);
		private static readonly int m_fullHash = Animator.StringToHash(FULL);

		[SerializeField]
		private Animator[] m_notches;
		[UnityEngine.Serialization.FormerlySerializedAs("medThreshold")]
		[SerializeField]
		private int m_medThreshold;
		[UnityEngine.Serialization.FormerlySerializedAs("highThreshold")]
		[SerializeField]
		private int m_highThreshold;

		protected override void OnValueChanged(float fill, bool instant, IAnimationProcess process, CancellationToken cancellationToken)
		{
			// With 10 notches, a fill of 0.31 gives CeilToInt(3.1) = 4, so notches 0 to 3 show.
			// Any fill above zero shows at least one notch.
			int notchFill = Mathf.CeilToInt(fill * m_notches.Length);

			int hash = m_lowHash;

			// The thresholds are compared strictly against the notch count, not the fill. With
			// high 7, a count of 8 gives Full and a count of 7 does not.
			if (notchFill > m_highThreshold)
			{
				hash = m_fullHash;
			}
			else if (notchFill > m_medThreshold)
			{
				hash = m_medHash;
			}

			for (int i = 0; i < m_notches.Length; i++)
			{
				if (i < notchFill)
				{
					m_notches[i].gameObject.SetActive(true);
					m_notches[i].SetTrigger(hash);
				}
				else
				{
					m_notches[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
