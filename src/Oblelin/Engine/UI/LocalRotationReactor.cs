/*
 * Rotates a RectTransform's local rotation for UI events. The stored rotation is either an
 * absolute angle or an offset added to the current angle. The tween can start from a fixed origin
 * rotation, and the instant path works out the same end angle itself.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class LocalRotateTween : TweenReactorData<RectTransform>
	{
		[SerializeField]
		private Vector3 m_rotation;

		[SerializeField]
		private RotateMode m_rotationMode;

		[SerializeField]
		private bool m_relative;

		[SerializeField]
		private bool m_useOriginRotation;

		[SerializeField]
		private Vector3 m_originRotation;

		public Vector3 GetTargetRotation(RectTransform target)
		{
			Vector3 result = m_rotation;
			if (m_relative)
			{
				// Example: a current z of 30 with a stored z of 45 gives 75. Euler angles read
				// back from a quaternion may be normalized, for example -10 becomes 350.
				result = target.localRotation.eulerAngles + m_rotation;
			}
			return result;
		}

		public override Tween Get(RectTransform target)
		{
			// The rotation mode decides how DOTween reads the angles, for example whether values
			// above 360 make extra turns.
			var tweenerCore = target.DOLocalRotate(m_rotation, m_parameter.Duration, m_rotationMode);
			if (m_useOriginRotation)
			{
				tweenerCore.ChangeStartValue(m_originRotation);
			}
			m_parameter.ApplyTo(tweenerCore);
			// SetRelative is applied after ApplyTo so the relative flag stays in force whatever
			// ApplyTo sets; the end value then becomes start plus m_rotation.
			tweenerCore.SetRelative(m_relative);
			return tweenerCore;
		}
	}
	[AddComponentMenu("UI/Reactors/Local Rotation Reactor")]
	public class LocalRotationReactor : TweenReactor<LocalRotateTween, RectTransform>, ITweenReactor
	{
		protected override void ApplyInstant(LocalRotateTween data)
		{
			Target.localRotation = Quaternion.Euler(data.GetTargetRotation(Target));
		}
	}
}
