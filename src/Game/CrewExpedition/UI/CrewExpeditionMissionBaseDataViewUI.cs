/*
 * Fills the mission panel from a data pack. It shows the name and required gear score, then
 * rebuilds a mixed reward list: random loot drops first, then fixed item rewards. It sets the
 * mastery icon and name looked up from the global UI config, and finally shows either the full
 * duration or the days left depending on state.
 */
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Character.UI;
using Oblelin.Game.Item;
using Oblelin.Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.CrewExpedition.UI
{
    public class CrewExpeditionMissionBaseDataViewUI : ViewUI<CrewExpeditionMissionDataPack>
    {
        [SerializeField] private TextTarget m_missionName;
        [SerializeField] private TextTarget m_missionDays;
        [SerializeField] private IntegerTextTarget m_requireGearScore;
        [SerializeField] private DataList<LootDrop,DataReceiver<LootDrop>> m_rewards;
        [SerializeField] private ListView    m_mixedRewards;
        [SerializeField] private LootDropItemView m_randomRewards;
        [SerializeField] private ItemViewDispatcher m_fixedRewards;
        [SerializeField] private Image m_masteryIcon;
        [SerializeField] private TextTarget m_masteryDescription;
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            CrewExpeditionMission missionBaseData = Data.MissionBaseData;
            
            m_missionName.Set(missionBaseData.MissionName);
            
            // The gear score is stored as uint and converted to int for the integer text.
            m_requireGearScore.SetInstant((int)Data.MissionBaseData.RequiredGearScore);

            #region Rewards

            // The list is cleared first so repeated refreshes replace the rewards instead of
            // appending to them.
            m_mixedRewards.Clear();
            // The icon and name come from the global UI config singleton, keyed by the mission's
            // non-combat mastery type.
            GlobalUIConfig.MasteryInfo masteryInfo = SingletonScriptableObject<GlobalUIConfig>.Instance
                .GetMasteryInfo(missionBaseData.NonCombatMasteryType);
            
            m_masteryIcon.sprite = masteryInfo.Icon;
            m_masteryDescription.Set(masteryInfo.Name);
            // Each loot drop adds an entry from the m_randomRewards view set up with that drop;
            // without a loot table no random entries are added.
            if (missionBaseData.RandomRewards != null)
                foreach (var drop in missionBaseData.RandomRewards.LootDrops)
                {
                    m_mixedRewards.Add(m_randomRewards).Setup(drop);
                }

            // Fixed rewards are appended after the random ones, one entry per item quantity.
            if (missionBaseData.FixedRewards != null)
                foreach (var reward in missionBaseData.FixedRewards)
                {
                    m_mixedRewards.Add(m_fixedRewards).Setup(reward);
                }
            #endregion

            // Available shows the configured Duration and OnGoing shows DaysLeft. Any other state
            // leaves the day text as the previous refresh set it.
            switch (Data.CurrentState)
            {
                case ExpeditionMisstionState.Available:
                    m_missionDays.Set(missionBaseData.Duration);
                    break;
                case ExpeditionMisstionState.OnGoing:
                    m_missionDays.Set(Data.DaysLeft);
                    break;
            }
        }
    }
}
