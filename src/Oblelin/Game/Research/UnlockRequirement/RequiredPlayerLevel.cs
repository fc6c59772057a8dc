/*
 * Unlocks once the player character reaches a minimum level. AreRequirementsMet reads the
 * BaseLevelData object on the player entity held by GameData. AddRequirementData copies the
 * threshold onto an entity as a RequiresPlayerLevelComponent. GetEventHandle listens for level
 * changes scoped to the player entity and returns the matching removal.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Character.Scripts.Level;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    public class RequiredPlayerLevel : IUnlockRequirement
    {
        [SerializeField]
        private int m_playerLevel;

        [SerializeField]
        private LocalizedString m_descLockey;

        public int RequredPlayerLevel => this.m_playerLevel;

        public LocalizedString DescLockey => this.m_descLockey;

        public int RequirementCount => 1;

        public bool AreRequirementsMet()
        {
            var playerEntity = Singleton<GameData>.Instance.PlayerEntity;
            var entityManager = ECS.EntityManager;
            var baseLevelData = entityManager.GetComponentObject<BaseLevelData>(playerEntity);
            // The check is inclusive: a required level of 10 passes at level 10.
            return baseLevelData.Level >= m_playerLevel;
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
            // Stores the same threshold that AreRequirementsMet compares against.
            entityManager
                .AddComponentData(entity, new RequiresPlayerLevelComponent
                {
                    Value = this.m_playerLevel
                });
        }

        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            return new UnlockRequirementEventHandle(UnlockRequirementEventDelegate);

            Action UnlockRequirementEventDelegate(Action listener)
            {
                // The player entity is captured once, at subscribe time, so the removal uses the
                // same context as the add. A later change of player entity does not move this
                // subscription.
                var linkedEntity = Singleton<GameData>.Instance.PlayerEntity;
                Action<Entity> onCharacterLevelChanged = entity => listener.Invoke();

                EventBus
                    .WithContext(linkedEntity)
                    .AddListener(
                        CharacterEvents.LEVEL_CHANGED,
                        onCharacterLevelChanged);

                return () =>
                {
                    EventBus
                        .WithContext(linkedEntity)
                        .RemoveListener(
                            CharacterEvents.LEVEL_CHANGED,
                            onCharacterLevelChanged);
                };
            }
        }
    }
}
