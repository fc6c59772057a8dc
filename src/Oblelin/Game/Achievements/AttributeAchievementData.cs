/*
 * Tracks the highest rounded attribute value of the current player entity and completes the
 * achievement once it reaches the configured threshold. The constructor only subscribes to player
 * creation, so the attribute listener is attached when a player entity is created, not at
 * construction. Each player creation moves the listener to the new entity if it was attached to
 * another one. Every attribute change and every retroactive check recomputes the highest value,
 * records progress or completes, and broadcasts the value as an achievement stat.
 */
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Unity.Entities;

namespace Oblelin.Game.Achievements
{
    public class AttributeAchievementData : AchievementData
    {
        /// <summary>
        /// Typed view of the same config object stored in the base class's m_achievementConfig,
        /// kept so the required attribute points can be read without casting.
        /// </summary>
        private AttributeAchievementConfig m_attributeAchievementConfig;
        /// <summary>
        /// The entity whose event context holds the attribute listener; UnregisterEvents removes
        /// the listener from this stored entity, so removal still targets the right context after
        /// GameData's player entity has changed.
        /// </summary>
        private Entity m_registeredPlayerEntity;

        public AttributeAchievementData(AchievementConfig achievementConfig)
        {
            // Both fields are set from one cast, so a config of any other type throws
            // InvalidCastException here. No attribute listener is added yet, because a player
            // entity may not exist at construction.
            m_achievementConfig = m_attributeAchievementConfig = (AttributeAchievementConfig)achievementConfig;
            EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        public override void DestroyAchievementData()
        {
            base.DestroyAchievementData();
            // The player-creation listener added in the constructor is removed here, because the
            // base UnregisterEvents path does not touch it.
            EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        }

        private void OnPlayerCreated()
        {
            // A new player entity moves the listener over to it.
            if (IsRegistered() && m_registeredPlayerEntity != Singleton<GameData>.Instance.PlayerEntity)
            {
                UnregisterEvents();
            }

            RegisterEvents();
        }

        protected override void RegisterEvents()
        {
            // The guard stops a second ATTRIBUTES_MODIFIED listener being added when a
            // player-created event arrives for the entity already being listened to.
            if (IsRegistered())
            {
                return;
            }
            
            base.RegisterEvents();
            // The entity is captured after base registration, and the listener is added in that
            // entity's context, so only attribute changes of this player trigger a check.
            m_registeredPlayerEntity = Singleton<GameData>.Instance.PlayerEntity;
            EventBus.WithContext(m_registeredPlayerEntity).AddListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnPlayerAttributesModified);
        }

        protected override void UnregisterEvents()
        {
            base.UnregisterEvents();
            EventBus.WithContext(m_registeredPlayerEntity).RemoveListener(CharacterEvents.ATTRIBUTES_MODIFIED, OnPlayerAttributesModified);
        }

        private void OnPlayerAttributesModified()
        {
            CheckAttributePoints();
        }

        private void CheckAttributePoints()
        {
            // Attributes are read from GameData's current player entity, not from
            // m_registeredPlayerEntity, so the retroactive check also works before any listener is
            // attached.
            var characterAttributes = Singleton<GameData>.Instance.PlayerEntity.Get<CharacterAttributesComponent>();
            // Starting at 0 means attributes that all round to zero or below report 0 as the
            // highest score.
            int highestAttributeScore = 0;

            foreach (var attribute in EnumTraits<CharacterAttribute>.Values)
            {
                // Each attribute value is rounded before comparison, for example values 4.4, 7.6
                // and 6.0 become 4, 8 and 6, giving a highest score of 8.
                int roundedAttribute = Mathf.RoundToInt(characterAttributes.Get(attribute));

                if (roundedAttribute > highestAttributeScore)
                {
                    highestAttributeScore = roundedAttribute;
                }
            }
            
            // Continuing the example, with RequiredAttributePoints of 10 the score 8 is stored as
            // completion progress; a score of 10 or more completes the achievement.
            if (highestAttributeScore >= m_attributeAchievementConfig.RequiredAttributePoints)
            {
                CompleteAchievement();
            }
            else
            {
                SetCompletionCount(highestAttributeScore);
            }

            // The stat is broadcast on every check, whether or not the achievement completed.
            EventBus.Dispatch(AchievementEvents.ACHIEVEMENT_STAT_INCREASED, (AchievementStatID.HIGHEST_ATTRIBUTE_VALUE, highestAttributeScore));
        }
        
        public override void RetroactiveCompletionCheck()
        {
            CheckAttributePoints();
        }
    }
}
