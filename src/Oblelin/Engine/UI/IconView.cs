/*
 * Shows a sprite: each refresh copies the bound Data sprite onto the Image. The animation, instant
 * and cancellation arguments are not used.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    public class IconView : ViewUI<Sprite>
    {
        [SerializeField]
        private Image m_icon;

        protected override void Refresh( IAnimationProcess process, bool instant, CancellationToken cancellationToken )
        {
            m_icon.sprite = Data;
        }
    }
}
