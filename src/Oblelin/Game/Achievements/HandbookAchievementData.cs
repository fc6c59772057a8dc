/*
 * Tracks one handbook achievement, picked by the config's HandbookAchievementType. The constructor
 * casts the config and attaches one handler to the handbook entry-unlocked event. Each handler
 * recounts unlocked entries from the HandbookDataConfiguration singleton instead of keeping its
 * own counter. It passes that total to CheckTelemetryData, which either completes the achievement
 * or records progress, and then dispatches a stat event. RetroactiveCompletionCheck runs the same
 * count-and-check without an event, and UnregisterEvents detaches what RegisterEvents attached.
 * Progress always comes from current handbook state, so a repeated event just recomputes the same
 * total.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Handbook;
using Oblelin.Game.UI;
using Steamworks;

namespace Oblelin.Game.Achievements
{
    public class HandbookAchievementData : AchievementData
    {
        /// <summary>
        /// Same object as the base m_achievementConfig, kept as the derived type so the switches
        /// can read HandbookAchievementType without a cast.
        /// </summary>
        private HandbookAchievementConfig m_handbookAchievementConfig;
        /// <summary>
        /// Per-category thresholds, each compared with &gt;= against a fresh recount, so unlocking
        /// past a threshold still counts as complete.
        /// </summary>
        private const int REQUIRED_CREATURE_INFO = 14; 
        private const int REQUIRED_EQUIPMENT_INFO = 50; 
        private const int REQUIRED_CHARACTER_INFO = 12; 
        private const int REQUIRED_COMPANY_INFO = 4; 
        private const int REQUIRED_TUTORIAL_INFO = 13; 
        private const int REQUIRED_JOURNAL_INFO = 12; 
        /// <summary>
        /// Counts categories, not entries: GetTotalUnlockedInfoCount yields 0 to 6, one point per
        /// category at its threshold, so AllInfoUnlocked needs all six categories done.
        /// </summary>
        private const int REQUIRED_INFO_COUNT = 6; 
        public HandbookAchievementData(AchievementConfig achievementConfig)
        {
            // The cast throws InvalidCastException if another config type is passed. It must run
            // before RegisterEvents, because that switch reads m_handbookAchievementConfig.
            m_achievementConfig = m_handbookAchievementConfig = (HandbookAchievementConfig)achievementConfig;
            RegisterEvents();
        }
        
        /// <summary>
        /// All seven handlers listen on the same event; the switch attaches only the one matching
        /// this achievement's type, and a type with no case attaches nothing beyond the base
        /// registration.
        /// </summary>
        protected override void RegisterEvents()
        {
            base.RegisterEvents();
            switch (m_handbookAchievementConfig.HandbookAchievementType)
            {
                case HandbookAchievementType.CreatureInfoUnlocked:
                    EventBus.AddListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnCreatureInfoUnlocked);
                    break;
                case HandbookAchievementType.EquipmentInfoUnlocked:
                    EventBus.AddListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnEquipmentInfoUnlocked);
                    break;
                case HandbookAchievementType.CharacterInfoUnlocked:
                    EventBus.AddListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnCharacterInfoUnlocked);
                    break;
                case HandbookAchievementType.CompanyInfoUnlocked:
                    EventBus.AddListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnCompanyInfoUnlocked);
                    break;
                case HandbookAchievementType.TutorialInfoUnlocked:
                    EventBus.AddListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnTutorialInfoUnlocked);
                    break;
                case HandbookAchievementType.JournalInfoUnlocked:
                    EventBus.AddListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED,OnJournalInfoUnlocked);
                    break;
                case HandbookAchievementType.AllInfoUnlocked:
                    EventBus.AddListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnAllInfoUnlocked);
                    break;
            }
        }
        
        /// <summary>
        /// Mirrors RegisterEvents case for case with the same handler methods; a type added to one
        /// switch needs the same case here, or this class never removes its listener.
        /// </summary>
        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            switch (m_handbookAchievementConfig.HandbookAchievementType)
            {
                case HandbookAchievementType.CreatureInfoUnlocked:
                    EventBus.RemoveListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnCreatureInfoUnlocked);
                    break;
                case HandbookAchievementType.EquipmentInfoUnlocked:
                    EventBus.RemoveListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnEquipmentInfoUnlocked);
                    break;
                case HandbookAchievementType.CharacterInfoUnlocked:
                    EventBus.RemoveListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnCharacterInfoUnlocked);
                    break;
                case HandbookAchievementType.CompanyInfoUnlocked:
                    EventBus.RemoveListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnCompanyInfoUnlocked);
                    break;
                case HandbookAchievementType.TutorialInfoUnlocked:
                    EventBus.RemoveListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnTutorialInfoUnlocked);
                    break;
                case HandbookAchievementType.JournalInfoUnlocked:
                    EventBus.RemoveListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED,OnJournalInfoUnlocked);
                    break;
                case HandbookAchievementType.AllInfoUnlocked:
                    EventBus.RemoveListener<HandbookTypeEnum>(HandbookEvents.ON_HANDBOOK_ENTRY_UNLOCKED, OnAllInfoUnlocked);
                    break;
            }
        }
        
        /// <summary>
        /// Example: total 9 against required 14 calls SetCompletionCount(9) and dispatches (stat,
        /// 9), while a total of 14 or more calls CompleteAchievement instead. Since it runs on
        /// every matching event, CompleteAchievement can be called again after the threshold is
        /// reached.
        /// </summary>
        private void CheckTelemetryData(int total, int requiredAmount, AchievementStatID achievementStatID)
        {
            if (total >= requiredAmount)
            {
                CompleteAchievement();
            }
            else
            {
                // Below the threshold only progress is recorded, and a total of 0 records zero.
                SetCompletionCount(total);
            }

            // The stat event is sent on both branches, so it still fires after completion.
            // INVALID_STAT_ID suppresses it.
            if (achievementStatID != AchievementStatID.INVALID_STAT_ID)
            {
                EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (achievementStatID, total));
            }
        }
        
        /// <summary>
        /// Sums the five listed creature subtypes, each a separate singleton query; a subtype not
        /// listed here adds nothing to the total.
        /// </summary>
        private int GetUnlockedCreatureInfoCount()
        {
            return SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedCreatureInfo(
                HandbookCreatureSubtype.Normal).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedCreatureInfo(
                    HandbookCreatureSubtype.Insect).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedCreatureInfo(
                    HandbookCreatureSubtype.Anomaly).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedCreatureInfo(
                    HandbookCreatureSubtype.Champion).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedCreatureInfo(
                    HandbookCreatureSubtype.Boss).Count;
        }

        private void OnCreatureInfoUnlocked(HandbookTypeEnum handbookInfoType)
        {
            // The event carries every handbook category, so unlocks of other types are ignored by
            // this handler.
            if (handbookInfoType == HandbookTypeEnum.Creature)
            {
                CheckTelemetryData(GetUnlockedCreatureInfoCount(), REQUIRED_CREATURE_INFO, AchievementStatID.CREATURE_INFO_UNLOCKED);
            }
        }
        
        /// <summary>
        /// Same pattern over ten equipment subtypes; toward the threshold of 50, an unlock in any
        /// of them counts the same.
        /// </summary>
        private int GetUnlockedEquipmentInfoCount()
        {
            return SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                HandbookEquipmentSubtype.PISTOL).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.RIFLE).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.PRECISION).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.HEAVY).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.LAUNCHER).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.ARMOR).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.HELMET).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.BACKPACK).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.ARTIFACT).Count +
                SingletonScriptableObject<HandbookDataConfiguration>.Instance.GetUnlockedEquipmentInfo(
                    HandbookEquipmentSubtype.ACCESSARY).Count;
        }

        private void OnEquipmentInfoUnlocked(HandbookTypeEnum handbookInfoType)
        {
            if (handbookInfoType == HandbookTypeEnum.Equipment)
            {
                CheckTelemetryData(GetUnlockedEquipmentInfoCount(), REQUIRED_EQUIPMENT_INFO, AchievementStatID.EQUIPMENT_INFO_UNLOCKED);
            }
        }
        
        /// <summary>
        /// Character, company, tutorial and journal counts each use their All subtype in a single
        /// query instead of summing per subtype.
        /// </summary>
        private int GetUnlockedCharacterInfoCount()
        {
            return SingletonScriptableObject<HandbookDataConfiguration>.Instance
                .GetUnlockedCharacterInfo(HandbookCharacterSubtype.All).Count;
        }

        private void OnCharacterInfoUnlocked(HandbookTypeEnum handbookInfoType)
        {
            if (handbookInfoType == HandbookTypeEnum.Character)
            {
                CheckTelemetryData(GetUnlockedCharacterInfoCount(), REQUIRED_CHARACTER_INFO, AchievementStatID.CHARACTER_INFO_UNLOCKED);
            }
        }
        
        private int GetUnlockedCompanyInfoCount()
        {
            return SingletonScriptableObject<HandbookDataConfiguration>.Instance
                .GetUnlockedCompanyInfos(HandbookCompanySubtype.All).Count;
        }

        private void OnCompanyInfoUnlocked(HandbookTypeEnum handbookInfoType)
        {
            if (handbookInfoType == HandbookTypeEnum.Company)
            {
                CheckTelemetryData(GetUnlockedCompanyInfoCount(), REQUIRED_COMPANY_INFO, AchievementStatID.COMPANY_INFO_UNLOCKED);
            }
        }
        
        private int GetUnlockedTutorialInfoCount()
        {
            return SingletonScriptableObject<HandbookDataConfiguration>.Instance
                .GetUnlockedTutorialInfos(HandbookTutorialSubtype.All).Count;
        }

        private void OnTutorialInfoUnlocked(HandbookTypeEnum handbookInfoType)
        {
            if (handbookInfoType == HandbookTypeEnum.Tutorial)
            {
                CheckTelemetryData(GetUnlockedTutorialInfoCount(), REQUIRED_TUTORIAL_INFO, AchievementStatID.TUTORIAL_INFO_UNLOCKED);
            }
        }
        
        private int GetUnlockedJournalInfoCount()
        {
            return SingletonScriptableObject<HandbookDataConfiguration>.Instance
                .GetUnlockedJournalInfo(HandbookJournalSubtype.All).Count;
        }

        private void OnJournalInfoUnlocked(HandbookTypeEnum handbookInfoType)
        {
            if (handbookInfoType == HandbookTypeEnum.Journal)
            {
                CheckTelemetryData(GetUnlockedJournalInfoCount(), REQUIRED_JOURNAL_INFO, AchievementStatID.JOURNAL_INFO_UNLOCKED);
            }
        }
        
        /// <summary>
        /// Example: creature 14, equipment 30 and the other four at or above their thresholds gives
        /// 1+0+1+1+1+1 = 5, which is below 6, so only progress 5 is recorded.
        /// </summary>
        private int GetTotalUnlockedInfoCount()
        {
            var creatureCount = GetUnlockedCreatureInfoCount() >= REQUIRED_CREATURE_INFO ? 1 : 0;
            var equipmentCount = GetUnlockedEquipmentInfoCount() >= REQUIRED_EQUIPMENT_INFO ? 1 : 0;
            var characterCount = GetUnlockedCharacterInfoCount() >= REQUIRED_CHARACTER_INFO ? 1 : 0;
            var companyCount = GetUnlockedCompanyInfoCount() >= REQUIRED_COMPANY_INFO ? 1 : 0;
            var tutorialCount = GetUnlockedTutorialInfoCount() >= REQUIRED_TUTORIAL_INFO ? 1 : 0;
            var journalCount = GetUnlockedJournalInfoCount() >= REQUIRED_JOURNAL_INFO ? 1 : 0;
            return creatureCount + equipmentCount + characterCount + companyCount + tutorialCount + journalCount;
        }

        /// <summary>
        /// No type filter here: an unlock in any category triggers a full recount of all six, since
        /// any of them may have just crossed its threshold.
        /// </summary>
        private void OnAllInfoUnlocked(HandbookTypeEnum handbookInfoType)
        {
            CheckTelemetryData(GetTotalUnlockedInfoCount(), REQUIRED_INFO_COUNT, AchievementStatID.ALL_INFO_UNLOCKED);
        }

        /// <summary>
        /// Recomputes from current handbook state without waiting for an event, through the same
        /// CheckTelemetryData path, so progress and the stat event match what the live handler
        /// would produce. A type with no case does nothing.
        /// </summary>
        public override void RetroactiveCompletionCheck()
        {
            switch (m_handbookAchievementConfig.HandbookAchievementType)
            {
                case HandbookAchievementType.CreatureInfoUnlocked:
                    // Each case uses the same count, threshold and stat ID as its live handler, so
                    // both paths report identically.
                    CheckTelemetryData(GetUnlockedCreatureInfoCount(), REQUIRED_CREATURE_INFO, AchievementStatID.CREATURE_INFO_UNLOCKED);
                    break;
                case HandbookAchievementType.EquipmentInfoUnlocked:
                    CheckTelemetryData(GetUnlockedEquipmentInfoCount(), REQUIRED_EQUIPMENT_INFO, AchievementStatID.EQUIPMENT_INFO_UNLOCKED);
                    break;
                case HandbookAchievementType.CharacterInfoUnlocked:
                    CheckTelemetryData(GetUnlockedCharacterInfoCount(), REQUIRED_CHARACTER_INFO, AchievementStatID.CHARACTER_INFO_UNLOCKED);
                    break;
                case HandbookAchievementType.CompanyInfoUnlocked:
                    CheckTelemetryData(GetUnlockedCompanyInfoCount(), REQUIRED_COMPANY_INFO, AchievementStatID.COMPANY_INFO_UNLOCKED);
                    break;
                case HandbookAchievementType.TutorialInfoUnlocked:
                    CheckTelemetryData(GetUnlockedTutorialInfoCount(), REQUIRED_TUTORIAL_INFO, AchievementStatID.TUTORIAL_INFO_UNLOCKED);
                    break;
                case HandbookAchievementType.JournalInfoUnlocked:
                    CheckTelemetryData(GetUnlockedJournalInfoCount(),REQUIRED_JOURNAL_INFO,AchievementStatID.JOURNAL_INFO_UNLOCKED);
                    break;
                case HandbookAchievementType.AllInfoUnlocked:
                    CheckTelemetryData(GetTotalUnlockedInfoCount(), REQUIRED_INFO_COUNT, AchievementStatID.ALL_INFO_UNLOCKED);
                    break;
            }
        }
    }
}
