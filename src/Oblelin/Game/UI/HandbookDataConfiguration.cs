/*
 * Holds the handbook's content as a singleton asset and answers which entries the player may see.
 * Each category (creatures, equipment, characters, companies, journal items, tutorials) has an
 * array of packs, one per subtype, and each pack holds config arrays. The GetAll… lookups find a
 * subtype's pack. The GetUnlocked… methods filter that pack through HandbookManager's unlock
 * state, unless m_forceShowAllData is set. GetNonEmptyTypeData builds a nested map of type to
 * subtype to visible entries and drops every level that would be empty.
 */
using System;
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Handbook;
using Oblelin.Game.Item;
using UnityEngine;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Game.Tutorials;

namespace Oblelin.Game.UI
{
    [CreateAssetMenu(menuName = "Oblelin/" + nameof(HandbookDataConfiguration))]
    public class HandbookDataConfiguration : SingletonScriptableObject<HandbookDataConfiguration>
    {
        /// <summary>
        /// Pairs a creature's display config with the AIArchetype that its unlock state is keyed
        /// on.
        /// </summary>
        [Serializable]
        public struct HandbookCreatureEntry
        {
            public AIArchetype AIArchetype;
            public CharacterEntityConfig Info;
        }
        
        [Serializable]
        public struct HandbookCreatureDataPack
        {
            public HandbookCreatureSubtype Subtype;
            public HandbookCreatureEntry[] CreatureInfos;
        }
        
        [Serializable]
        public struct HandbookCharacterDataPack
        {
            public HandbookCharacterSubtype Subtype;
            public CharacterEntityConfig[] Infos;
        }
        
        [Serializable]
        public struct HandbookCompanyDataPack
        {
            public HandbookCompanySubtype Subtype;
            public CorporationConfig[] Infos;
        }
        
        [Serializable]
        public struct HandbookEquipmentDataPack
        {
            public HandbookEquipmentSubtype Subtype;
            public EquipmentItemConfig[] Infos;
        }
        
        [Serializable]
        public struct HandbookJournalDataPack
        {
            public HandbookJournalSubtype Subtype;
            public ItemConfig[] Infos;
        }
        
        [Serializable]
        public struct HandbookTutorialDataPack
        {
            public HandbookTutorialSubtype Subtype;
            public TutorialConfig[] Infos;
        }

        /// <summary>
        /// Not serialized, so it is never saved in the asset; it is set at runtime through
        /// SetForceShowAllData. When true, every entry passes the unlock filters.
        /// </summary>
        private bool m_forceShowAllData;

        /// <summary>
        /// Each array is declared with EnumArray over its subtype enum, but the lookups below still
        /// search by each pack's Subtype field rather than by array index.
        /// </summary>
        [EnumArray(typeof(HandbookCreatureSubtype))]
        [SerializeField] HandbookCreatureDataPack[] m_creatureInfos;

        [EnumArray(typeof(HandbookEquipmentSubtype))] 
        [SerializeField] HandbookEquipmentDataPack[] m_equipmentInfos;

        [EnumArray(typeof(HandbookCharacterSubtype))] 
        [SerializeField] HandbookCharacterDataPack[] m_characterInfos;

        [EnumArray(typeof(HandbookCompanySubtype))]
        [SerializeField] HandbookCompanyDataPack[] m_companyInfos;
            
        [EnumArray(typeof(HandbookJournalSubtype))]
        [SerializeField] HandbookJournalDataPack[] m_journalInfos;
            
        [EnumArray(typeof(HandbookTutorialSubtype))]
        [SerializeField] HandbookTutorialDataPack[] m_tutorialInfos;

        public void SetForceShowAllData(bool forceShowAll)
        {
            m_forceShowAllData = forceShowAll;
        }

        /// <summary>
        /// Returns a new list holding each entry whose Id is unlocked in HandbookManager, or every
        /// entry when forcing. The result is returned as ICollection so callers only rely on Count.
        /// </summary>
        public ICollection GetUnlockedInfo(DatabaseObject[] infos)
        {
            List<DatabaseObject> unlockedInfos = new List<DatabaseObject>();
            
            for (int i = 0; i < infos.Length; ++i)
            {
                // HandbookManager is queried before the force flag is checked, so it is called
                // even when all data is being shown.
                if (HandbookManager.Instance.HasUnlockedHandbookEntry(infos[i].Id) || m_forceShowAllData)
                    unlockedInfos.Add(infos[i]);
            }

            return unlockedInfos;
        }
        
        /// <summary>
        /// Like GetUnlockedInfo, but unlock state is checked per AIArchetype, and the stored Info
        /// config is what gets added.
        /// </summary>
        public ICollection GetUnlockedCreatureInfo(HandbookCreatureEntry[] infos)
        {
            List<DatabaseObject> unlockedInfos = new List<DatabaseObject>();
            
            for (int i = 0; i < infos.Length; ++i)
            {
                if (HandbookManager.Instance.HasUnlockedHandbookCreatureEntry(infos[i].AIArchetype) || m_forceShowAllData)
                    unlockedInfos.Add(infos[i].Info);
            }

            return unlockedInfos;
        }

        /// <summary>
        /// Walks every HandbookTypeEnum value and keeps only types with at least one non-empty
        /// subtype. So a type whose subtypes all filter to nothing is absent from the result.
        /// </summary>
        public Dictionary<HandbookTypeEnum, IDictionary> GetNonEmptyTypeData()
        {
            Dictionary<HandbookTypeEnum, IDictionary> output = new Dictionary<HandbookTypeEnum, IDictionary>();

            foreach (var type in EnumTraits<HandbookTypeEnum>.Values)
            {
                IDictionary dictionary = GetNonEmptySubtypeDataOfType(type);
                if (dictionary.Count > 0)
                    output[type] = dictionary;
            }

            return output;
        }
        
        /// <summary>
        /// Each case passes its subtype enum's values and the matching unlocked-getter, bound to
        /// the singleton Instance, into GetNonEmptySubtypeData. A type value with no case returns
        /// null.
        /// </summary>
        public IDictionary GetNonEmptySubtypeDataOfType(HandbookTypeEnum type)
        {
            switch (type)
            {
                case HandbookTypeEnum.Creature:
                    return GetNonEmptySubtypeData(EnumTraits<HandbookCreatureSubtype>.Values, Instance.GetUnlockedCreatureInfo);
                case HandbookTypeEnum.Company:
                    return GetNonEmptySubtypeData(EnumTraits<HandbookCompanySubtype>.Values, Instance.GetUnlockedCompanyInfos);
                case HandbookTypeEnum.Character:
                    return GetNonEmptySubtypeData(EnumTraits<HandbookCharacterSubtype>.Values, Instance.GetUnlockedCharacterInfo);
                case HandbookTypeEnum.Equipment:
                    return GetNonEmptySubtypeData(EnumTraits<HandbookEquipmentSubtype>.Values, Instance.GetUnlockedEquipmentInfo);
                case HandbookTypeEnum.Tutorial:
                    return GetNonEmptySubtypeData(EnumTraits<HandbookTutorialSubtype>.Values, Instance.GetUnlockedTutorialInfos);
                case HandbookTypeEnum.Journal:
                    return GetNonEmptySubtypeData(EnumTraits<HandbookJournalSubtype>.Values, Instance.GetUnlockedJournalInfo);
            }
            return default;
        }

        /// <summary>
        /// Calls the getter for each subtype and keeps only results with Count above zero. For
        /// example, equipment subtypes A with 2 unlocked entries and B with none give a map holding
        /// only A.
        /// </summary>
        public Dictionary<TSubtype, ICollection> GetNonEmptySubtypeData<TSubtype>(IEnumerable<TSubtype> subtypes, Func<TSubtype, ICollection> dataCollectionGetterFunc) where TSubtype : Enum
        {
            Dictionary<TSubtype, ICollection> output = new Dictionary<TSubtype, ICollection>();

            foreach (var subtype in subtypes)
            {
                ICollection collection = dataCollectionGetterFunc.Invoke(subtype);
                if (collection.Count > 0)
                    output[subtype] = collection;
            }

            return output;
        }

        public HandbookCreatureEntry[] GetAllCreatureInfos(HandbookCreatureSubtype subtype)
        {
            // A subtype with no matching pack falls back to the first pack's entries, at index 0.
            int index = m_creatureInfos.FindIndex(info => info.Subtype == subtype);

            if (index <= -1)
                return m_creatureInfos[0].CreatureInfos;
            
            return m_creatureInfos[index].CreatureInfos;
        }
        
        public ICollection GetUnlockedCreatureInfo(HandbookCreatureSubtype subtype)
        {
            return GetUnlockedCreatureInfo(GetAllCreatureInfos(subtype));
        }

        public EquipmentItemConfig[] GetAllEquipmentConfigs(HandbookEquipmentSubtype subtype)
        {
            int index = m_equipmentInfos.FindIndex(info => info.Subtype == subtype);

            if (index <= -1)
                return m_equipmentInfos[0].Infos;
            
            return m_equipmentInfos[index].Infos;
        }
        
        public ICollection GetUnlockedEquipmentInfo(HandbookEquipmentSubtype subtype)
        {
            // Array covariance lets the EquipmentItemConfig array pass as DatabaseObject[] into
            // the shared filter. The same holds for the other category getters below.
            DatabaseObject[] infos = GetAllEquipmentConfigs(subtype);
            return GetUnlockedInfo(infos);
        }
        
        public CharacterEntityConfig[] GetAllCharacterConfigs(HandbookCharacterSubtype subtype)
        {
            int index = m_characterInfos.FindIndex(info => info.Subtype == subtype);

            if (index <= -1)
                return m_characterInfos[0].Infos;
            
            return m_characterInfos[index].Infos;
        }
        
        public ICollection GetUnlockedCharacterInfo(HandbookCharacterSubtype subtype)
        {
            DatabaseObject[] infos = GetAllCharacterConfigs(subtype);
            return GetUnlockedInfo(infos);
        }
        
        public CorporationConfig[] GetAllCompanyConfigs(HandbookCompanySubtype subtype)
        {
            int index = m_companyInfos.FindIndex(info => info.Subtype == subtype);

            if (index <= -1)
                return m_companyInfos[0].Infos;
            
            return m_companyInfos[index].Infos;
        }
        
        public ICollection GetUnlockedCompanyInfos(HandbookCompanySubtype subtype)
        {
            DatabaseObject[] infos = GetAllCompanyConfigs(subtype);
            return GetUnlockedInfo(infos);
        }
        
        public ItemConfig[] GetAllJournalConfigs(HandbookJournalSubtype subtype)
        {
            int index = m_journalInfos.FindIndex(info => info.Subtype == subtype);

            if (index <= -1)
                return m_journalInfos[0].Infos;
            
            return m_journalInfos[index].Infos;
        }
        
        public ICollection GetUnlockedJournalInfo(HandbookJournalSubtype subtype)
        {
            DatabaseObject[] infos = GetAllJournalConfigs(subtype);
            return GetUnlockedInfo(infos);
        }
        
        public TutorialConfig[] GetAllTutorialConfigs(HandbookTutorialSubtype subtype)
        {
            int index = m_tutorialInfos.FindIndex(info => info.Subtype == subtype);

            if (index <= -1)
                return m_tutorialInfos[0].Infos;
            
            return m_tutorialInfos[index].Infos;
        }
        
        public ICollection GetUnlockedTutorialInfos(HandbookTutorialSubtype subtype)
        {
            DatabaseObject[] infos = GetAllTutorialConfigs(subtype);
            return GetUnlockedInfo(infos);
        }
    }
}
