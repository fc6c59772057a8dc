/*
 * Quest-complete notification that shows the quest's name when SetupData receives QuestData; any
 * other data, including null, leaves the text unchanged.
 */
using Oblelin.Game.Quest;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class QuestCompleteNotificationUI : BaseNotificationUI
    {
        [SerializeField] private TextMeshProUGUI m_questNameText;

        public override void SetupData(object data)
        {
            // Setup base on data type
            if(data is QuestData quest)
            {
                m_questNameText.text = quest.GetQuestName();
            }
        }
    }
}
