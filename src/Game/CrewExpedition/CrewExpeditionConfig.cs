using System;
using System.Collections.Generic;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts.Mastery;
using Game.CrewExpedition.UI;
using I2.Loc;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Oblelin.Engine.Database;
using Oblelin.Engine;
using Oblelin.Game.UI;
using UnityEngine;
using UnityEngine.Serialization;
using Unity.Entities;

namespace Game.CrewExpedition
{
    /// <summary>
    /// Designer-authored mission definition. It covers when a mission can be generated, its name,
    /// description and duration, money and item rewards, mastery rewards, and gear score and
    /// archetype requirements.
    /// </summary>
    [Serializable]
    public struct CrewExpeditionMission
    {
        [Header("MissionGenerationRequirement")]
        public int RequiredPlayerLevel;
        public int Weight;
        
        [Header("MissionDetail")]
        public LocalizedString MissionName;
        public LocalizedString MissionDescription;
        /// <summary>
        /// The mission UI shows this as the day count while a mission is still Available.
        /// </summary>
        public uint Duration;
        
        
        [Header("Reward")]
        public ulong Money;
        /// <summary>
        /// Assets that stored this field as RewardItems still load into RandomRewards.
        /// </summary>
        [FormerlySerializedAs("RewardItems")] public LootTableConfig RandomRewards;
        /// <summary>
        /// The mission UI lists these after the random loot drops; a null array is skipped.
        /// </summary>
        public Oblelin.Game.Item.ItemQuantity[] FixedRewards;
        
        [Header("Mastery reward")]
        public float BaseMasteryPoints;
        /// <summary>
        /// The mission UI looks up the mastery icon and name by this type.
        /// </summary>
        public NonCombatMasteryType NonCombatMasteryType;
        public float WeaponMasteryPoints;
        
        
        [Header("Requirements")]
        public uint RequiredGearScore;
        public List<RequiredCharacterArchetype> RequiredCharacterArchetype;

        /// <summary>
        /// Default mission with an empty archetype list instead of null, so readers can iterate it
        /// directly. The list is one shared instance, so adding to it changes every copy of
        /// EMPTY_DATA.
        /// </summary>
        public static readonly CrewExpeditionMission EMPTY_DATA = new CrewExpeditionMission
        {
            RequiredCharacterArchetype = new List<RequiredCharacterArchetype>(0)
        };
    }

    [CreateAssetMenu(menuName = "Oblelin/Crew Expedition Mission/Crew Expedition Config")]
    public class CrewExpeditionConfig : EntityConfig
    {
        /// <summary>
        /// The mission is serialized with Odin, which handles the List of archetypes and localized
        /// strings inside the struct.
        /// </summary>
        [Sirenix.Serialization.OdinSerialize]
        private CrewExpeditionMission m_mission;

        /// <summary>
        /// Returns a copy of the struct, but its lists and arrays are shared references.
        /// </summary>
        public CrewExpeditionMission Mission => m_mission;
        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);
            // The tag lets systems query expedition entities; the mission under way is saved.
            ECS.Add<CrewExpeditionTagComponent>(entity);
            ECS.Add<Oblelin.Engine.Serialization.SaveEntityComponent>(entity);
        }
    }

    /// <summary>
    /// Static event bus events for the expedition flow. EXPEDITION_COMPLETED carries a bool and
    /// ON_CREW_MEMBER_LIST_SELECTED carries the chosen member.
    /// </summary>
    public class CrewExpeditionEvents
    {
        public static readonly EventBusEvent EXPEDITION_STARTED = new EventBusEvent();
        public static readonly EventBusEvent<bool> EXPEDITION_COMPLETED = new EventBusEvent<bool>();
        public static readonly EventBusEvent EXPEDITION_REWARDS_COLLECTED = new EventBusEvent();
        public static readonly EventBusEvent ON_EXPEDITION_MISSION_FINISHED = new EventBusEvent();
        public static readonly EventBusEvent<CrewExpeditionMember> ON_CREW_MEMBER_LIST_SELECTED = new EventBusEvent<CrewExpeditionMember>(); 
        public static readonly EventBusEvent ON_EXPEDITION_SUCCESS_ANIMATION_FINISHED = new EventBusEvent();
        public static readonly EventBusEvent ON_EXPEDITION_LOOTBOX_ANIMATION_FINISHED = new EventBusEvent();
    }

    /// <summary>
    /// Runtime snapshot of one expedition that the UI views read. It combines the entity, its
    /// mission definition, state, crew, days left, success rate, archetype results and the rewards
    /// actually granted.
    /// </summary>
    public struct CrewExpeditionMissionDataPack
    {
        public Entity ExpeditionEntity;
        public CrewExpeditionMission MissionBaseData;
        public ExpeditionMisstionState CurrentState;
        public List<CrewExpeditionMember> CrewMemberList;
        public int DaysLeft;
        public float CurrentSuccessRate;
        public CrewExpeditionConfig ExpeditionConfig;
        public List<RequiredCharacterArchetypeData> RequiredArchetypeResult;
        public IReadOnlyList<ItemQuantity> ActualReward;

        /// <summary>
        /// Recomputed on every read by summing each member's gear score from the helper. A null
        /// crew list counts as zero members and returns 0; members with 120 and 80 give 200.
        /// </summary>
        public int CurrentGearScore 
        {
            get
            {
                List<CrewExpeditionMember> crewMemberList = CrewMemberList;
                int memberCount = ((crewMemberList != null) ? crewMemberList.Count : 0);
                int result = 0;
                for (int i = 0; i < memberCount; i++)
                {
                    result += CrewExpeditionMissionHelper.GetEmployeeCrewExpeditionTotalGearScore(crewMemberList[i].MemberEntity);
                }
                return result;
            }
        }

        /// <summary>
        /// Placeholder pack with Entity.Null, state Available, zero success rate and empty lists;
        /// DaysLeft stays 0 and ExpeditionConfig stays null. Its lists are shared by every copy.
        /// </summary>
        public static readonly CrewExpeditionMissionDataPack EMPTY_DATA = new CrewExpeditionMissionDataPack
        {
            ExpeditionEntity = Entity.Null,
            MissionBaseData = CrewExpeditionMission.EMPTY_DATA,
            CurrentState = ExpeditionMisstionState.Available,
            CrewMemberList = new List<CrewExpeditionMember>(0),
            CurrentSuccessRate = 0,
            ActualReward = new List<ItemQuantity>(0),
            RequiredArchetypeResult = new List<RequiredCharacterArchetypeData>(0),
        };
    }

    public struct CrewExpeditionMemberSlotPack
    {
        public CrewExpeditionMember MemberData;
        public RequiredCharacterArchetype SlotRequirement;
        /// <summary>
        /// Delegates to the member, so it depends on the member entity existing, not on a state
        /// flag.
        /// </summary>
        public bool HasMember => MemberData.HasMember;
    }
    public struct CrewExpeditionMember
    {
        /// <summary>
        /// Selection state of a crew member in the expedition UI.
        /// </summary>
        public enum CrewState
        {
            Empty,
            Available,
            Selected,
            Occupied
        }
        public Entity MemberEntity;
        public int Level;
        public CharacterAttribute Class;
        public CrewState CurrentState;
        /// <summary>
        /// True only for Occupied, not for Selected.
        /// </summary>
        public bool Occupied => CurrentState == CrewState.Occupied;

        /// <summary>
        /// Depends on the entity existing in the ECS world, independent of CurrentState.
        /// </summary>
        public bool HasMember => ECS.Exists(MemberEntity);
        /// <summary>
        /// Recomputed through the helper on each read and converted from int to uint.
        /// </summary>
        public uint GearScore => (uint)CrewExpeditionMissionHelper.GetEmployeeCrewExpeditionTotalGearScore(MemberEntity);

        public int MeetRequirementSlotIndex;
    }
}
