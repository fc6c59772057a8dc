/*
 * Scales a Transform for UI events, toward either a uniform factor or a full vector.
 * FormerlySerializedAs keeps values saved under the old public field names. When looping is on,
 * the tween restarts from a stored origin scale each time, so every loop runs origin to target.
 * The instant path works out the same target without the origin.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Engine.UI
{
	[Serializable]
	public class ScaleTween : TweenReactorData<Transform>
	{
		[SerializeField]
		[FormerlySerializedAs("UseVector3")]
		private bool m_useVector3;

		[SerializeField]
		[FormerlySerializedAs("Scale")]
		private float m_scale;

		[SerializeField]
		[FormerlySerializedAs("ScaleVector3")]
		private Vector3 m_scaleVector3;

		[SerializeField]
		private Vector3 m_originScale;

		public bool UseVector3
		{
			get
			{
				return m_useVector3;
			}
		}

		public float Scale
		{
			get
			{
				return m_scale;
			}
		}

		public Vector3 ScaleVector3
		{
			get
			{
				return m_scaleVector3;
			}
		}

		public TweenParameter Parameter
		{
			get
			{
				return m_parameter;
			}
		}

		private bool UseLoop
		{
			get
			{
				return m_parameter.UseLoop;
			}
		}

		public override Tween Get(Transform target)
		{
			// Example: with the vector option off and m_scale at 1.2, the target is (1.2, 1.2,
			// 1.2). With it on, m_scaleVector3 is used as it is and m_scale is ignored.
			Vector3 vector = ((!m_useVector3) ? (Vector3.one * m_scale) : m_scaleVector3);
			var tweenerCore = target.DOScale(vector, m_parameter.Duration);
			if (m_parameter.UseLoop)
			{
				// Without looping, the tween starts from the current scale, so an interrupted
				// transition carries on smoothly.
				tweenerCore.ChangeStartValue(m_originScale);
			}
			tweenerCore.ApplyParameter(m_parameter);
			return tweenerCore;
		}
	}
	[AddComponentMenu("UI/Reactors/Scale Reactor")]
	public class ScaleReactor : TweenReactor<ScaleTween, Transform>, ITweenReactor
	{
		protected override void ApplyInstant(ScaleTween data)
		{
			if (data.UseVector3)
			{
				Target.localScale = data.ScaleVector3;
			}
			else
			{
				// A scale of 0 collapses the transform on every axis. Only the vector option can
				// keep one axis at a nonzero size.
				Target.localScale = Vector3.one * data.Scale;
			}
		}
	}
}
