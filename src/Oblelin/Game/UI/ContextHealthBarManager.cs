/*
 * Shows a defend or kill gauge for whichever context health bar volume the player is in, following
 * the volume's static events while enabled.
 */
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ContextHealthBarManager : MonoBehaviour
    {
        [SerializeField] private GaugeUI m_defendBar;
        [SerializeField] private GaugeUI m_killBar;

        /// <summary>
        /// Applies the current target first, so a manager enabled while the player is already
        /// inside a volume shows the right gauge at once.
        /// </summary>
        private void OnEnable()
        {
            SetTarget(ContextHealthBarVolume.TargetInfo);
            ContextHealthBarVolume.TargetChanged += SetTarget;
            ContextHealthBarVolume.ShieldStateChanged += SetShielded;
        }

        private void OnDisable()
        {
            ContextHealthBarVolume.TargetChanged -= SetTarget;
            ContextHealthBarVolume.ShieldStateChanged -= SetShielded;
        }

        /// <summary>
        /// At most one gauge is visible: None hides both, and the gauge that is shown is bound to
        /// the target's limiter.
        /// </summary>
        private void SetTarget((ContextHealthBarVolume.TargetType targetType, global::Game.General.Scripts.Player.Base.BaseLimiterLogic limiter) targetInfo)
        {
            switch (targetInfo.targetType)
            {
                case ContextHealthBarVolume.TargetType.None:
                    m_defendBar.Hide();
                    m_killBar.Hide();
                    break;
                
                case ContextHealthBarVolume.TargetType.Defend:
                    m_defendBar.Show();
                    m_killBar.Hide();
                    m_defendBar.Setup(targetInfo.limiter);
                    break;
                
                case ContextHealthBarVolume.TargetType.Kill:
                    m_defendBar.Hide();
                    m_killBar.Show();
                    m_killBar.Setup(targetInfo.limiter);
                    break;
            }
        }
        
        /// <summary>
        /// Forwards the shield state to both gauges, including the hidden one.
        /// </summary>
        private void SetShielded(bool shielded, bool instant)
        {
            m_defendBar.SetShielded(shielded, instant);
            m_killBar.SetShielded(shielded, instant);
        }
    }
}
