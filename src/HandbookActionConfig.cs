/*
 * Action asset that unlocks a handbook entry: a character entry from an NPC config or a company
 * entry from a corporation config, depending on the chosen action type.
 */
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Game.Handbook;
using Oblelin.Game.UI;

[CreateAssetMenu(fileName = nameof(HandbookActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(HandbookActionConfig))]
public class HandbookActionConfig : ActionConfig
{
    #region Fields

    [SerializeField]
    private HandbookActionType m_handbookActionType;

    [SerializeField]
    private BaseNPCConfig m_npcConfig;

    [SerializeField]
    private CorporationConfig m_corporationConfig;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        // Each branch needs both the matching type and its config; any other combination, such as
        // the company type with no corporation config, does nothing.
        if (m_handbookActionType == HandbookActionType.UnlockPoolHandbookEntry && m_npcConfig != null)
        {
            Singleton<HandbookManager>.Instance.UnlockHandbookEntry(m_npcConfig.Id, HandbookTypeEnum.Character);
        }
        else if (m_handbookActionType == HandbookActionType.UnlockCompanyEntry && m_corporationConfig != null)
        {
            Singleton<HandbookManager>.Instance.UnlockHandbookEntry(m_corporationConfig.Id, HandbookTypeEnum.Company);
        }
    }

    #endregion
}
