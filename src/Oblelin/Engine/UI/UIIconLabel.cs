/*
 * Pairs a sprite with a localized label and shows both. On each refresh, IconLabelView copies
 * Data's icon to an Image and its label into a TextTarget.
 */
using System.Threading;
using Oblelin.Engine.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
    [System.Serializable]
    public struct IconLabel
    {
        public Sprite          Icon;
        public LocalizedString Label;
        
        /// <summary>
        /// Lets a (sprite, label) tuple be used wherever an IconLabel is expected; its two items
        /// are copied into Icon and Label.
        /// </summary>
        public static implicit operator IconLabel((Sprite icon, LocalizedString label) tuple) => new() { Icon = tuple.icon, Label = tuple.label };
    }

    public class IconLabelView : ViewUI<IconLabel>
    {
        [SerializeField]
        private Image m_icon;

        [SerializeField]
        private TextTarget m_label;

        protected override void Refresh( IAnimationProcess process, bool instant, CancellationToken cancellationToken )
        {
            m_icon.sprite = Data.Icon;
            m_label.Set( Data.Label );
        }
    }
}
