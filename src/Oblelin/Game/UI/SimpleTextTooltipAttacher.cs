/*
 * On Awake, if a tooltip element is assigned, registers a binder that passes the serialized
 * localized text through ISetup into the object the tooltip hands it.
 */
using I2.Loc;
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class SimpleTextTooltipAttacher : MonoBehaviour
    {
        [SerializeField]
        private LocalizedString m_tooltipText;

        [SerializeField]
        private TooltipElement m_tooltipElement;

        private void Awake()
        {
            if (m_tooltipElement)
            {
                m_tooltipElement.SetBinder(go =>
                {
                    go.ISetup(m_tooltipText);
                });
            }
        }
    }
}
