/*
 * Unlock requirement met when game data reports the configured console type as unlocked. It counts
 * as one requirement and writes no data to the research entity. Its event handle calls the
 * listener whenever the unlock event announces that exact console type.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Building.Interactions;
using System;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    /// <summary>
    /// The purpose of this unlock requirement is to show that the research requires
    /// the player to reach a legacy milestone before it can be researched.
    /// </summary>
    public struct RequiredConsoleType
        : IUnlockRequirement
    {
        [SerializeField]
        BuildingConsoleType m_requiredConsoleType;

        public int RequirementCount => 1;

        #region Interface
        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
        }

        public bool AreRequirementsMet()
        {
            GameData gameData = Singleton<GameData>.Instance;

            // With no game data instance, the requirement reads as unmet.
            return gameData != null && gameData.IsConsoleTypeUnlocked(m_requiredConsoleType);
        }

        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            // Copied to a local because lambdas in a struct method cannot capture this.
            BuildingConsoleType unlockType = m_requiredConsoleType;

            return new UnlockRequirementEventHandle((Action listener) =>
            {
                Action<BuildingConsoleType> unlockCallback = (BuildingConsoleType type) =>
                {
                    if (type != unlockType)
                        return;

                    listener();
                };

                EventBus.AddListener(GameEvents.UNLOCK_CONSOLE_TYPE, unlockCallback);

                return () =>
                {
                    EventBus.RemoveListener(GameEvents.UNLOCK_CONSOLE_TYPE, unlockCallback);
                };
            });
        }
        #endregion
    }
}
