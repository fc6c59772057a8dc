using System;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// A reactor state that builds a tween on its target with its tween parameter.
    /// </summary>
    [Serializable]
    public abstract class TweenReactorData<TTarget> : ReactorData where TTarget : Component
    {
        [SerializeField]
        protected TweenParameter m_parameter;

        public abstract Tween Get(TTarget target);
    }
}
