/*
 * Shows a foundation's icon and binds its tooltip so that the tooltip object is set up with the
 * same captured FoundationConfig.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using UnityEngine;
using UnityEngine.UI;

public class FoundationItemUI : MonoBehaviour, ISetupable<FoundationConfig>
{
    [SerializeField] private Image m_icon;
    [SerializeField] private TooltipElement m_tooltip;

    private FoundationConfig m_foundationConfig;

    public void Setup(FoundationConfig foundationConfig)
    {
        m_foundationConfig = foundationConfig;

        m_icon.sprite = foundationConfig.Icon;
        m_tooltip.SetBinder((go) => go.ISetup(foundationConfig));
    }
}
