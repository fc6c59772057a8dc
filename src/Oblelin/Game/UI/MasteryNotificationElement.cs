/*
 * Shows a mastery icon and a whole-number gain, and tells its listener through OnShowEnd once the
 * show finishes.
 */
using System;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class MasteryNotificationElement : UIWidget, ISetupable<MasteryNotificationManager.MasteryChangeData>
    {
        [SerializeField] private Image m_masteryIcon;
        [SerializeField] private TextTarget m_changeValue;

        public event Action<MasteryNotificationElement> OnShowEnd;

        public void Setup(MasteryNotificationManager.MasteryChangeData data)
        {
            m_masteryIcon.sprite = data.MasteryInfo.Icon;
            // The value is floored, so a change of 2.7 is displayed as "+2".
            m_changeValue.Set($"+{Mathf.Floor(data.ChangeValue)}");
        }

        protected override void OnShown()
        {
            base.OnShown();
            OnShowEnd?.Invoke(this);
        }
    }
}
