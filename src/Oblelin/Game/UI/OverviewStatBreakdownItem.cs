/*
 * One row of a stat breakdown: shows a stat value, toggles a background, and optionally binds a
 * tooltip to the stat key.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class OverviewStatBreakdownItem : MonoBehaviour
    {
        [SerializeField]
        StatusItemElement m_statusItemElement;

        [SerializeField]
        GameObject m_background;

        [SerializeField]
        TooltipElement m_tooltipElement;

        public void Setup(StatKey statKey, float value, bool showBg, bool showVerbose = false)
        {
            m_statusItemElement.Setup(statKey, value);
            m_background.SetActive(showBg);
            // The tooltip is optional; when present, showVerbose false disables it even if an
            // earlier Setup bound it.
            if (m_tooltipElement != null)
                m_tooltipElement.enabled = showVerbose;
            if (m_tooltipElement != null && showVerbose)
            {
                m_tooltipElement.SetBinder(go =>
                {
                    go.ISetup(statKey);
                });
            }
        }
    }
}
