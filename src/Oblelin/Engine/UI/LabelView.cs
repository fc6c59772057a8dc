/*
 * Shows a localized string. Refresh writes Data through the legacy Localize component when one is
 * still serialized, and through the TextTarget otherwise. Validation passes only when the target's
 * type is not None.
 */
using System;
using System.Threading;
using Oblelin.Engine.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public class LabelView : ViewUI<LocalizedString>, IValidable
    {

        [Obsolete] [HideInInspector] [SerializeField]
        private Localize m_localize;

        [SerializeField]
        private TextTarget m_target;

        bool IValidable.IsValid() => m_target.TargetType != TextTarget.Type.None;

        protected override void Refresh( IAnimationProcess process, bool instant, CancellationToken cancellationToken )
        {
            // The hidden legacy field takes priority, so an object that still has it set keeps
            // using it even when m_target is configured.
            if ( m_localize != null )
            {
                m_localize.SetLocalizedString( Data );
            }
            else
            {
                m_target.Set( Data );
            }
        }
    }
}
