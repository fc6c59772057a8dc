/*
 * A serializable list of unlock requirements that can be checked directly or turned into ECS data
 * on an entity. AreAllRequirementsMet answers from the requirement objects themselves, while
 * AttachRequirements gives the entity the requirement data plus a counter for the requirement
 * systems to lower.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using JacksonDunstan.NativeCollections;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    using Sirenix.OdinInspector;

    [Serializable]
    public struct UnlockRequirements
    {
        [SerializeField]
        [TypeSelect]
        IUnlockRequirement[] m_unlockRequirements;

        public IReadOnlyCollection<IUnlockRequirement> Requirements => m_unlockRequirements;
        public bool HasRequirements => m_unlockRequirements != null && m_unlockRequirements.Length > 0;

        public bool AreAllRequirementsMet(ConfigId configId)
        {
            // A non-empty id that GameData already reports as unlocked returns true without
            // checking the requirements.
            if (configId != ConfigId.Empty)
            {
                if (Singleton<GameData>.Instance.IsUnlocked(configId))
                {
                    return true;
                }
            }

            return AreAllRequirementsMet();
        }

        public bool AreAllRequirementsMet()
        {
            // A null or empty array counts as met.
            if (!HasRequirements)
                return true;

            foreach (var requirement in m_unlockRequirements)
            {
                if (!requirement.AreRequirementsMet())
                {
                    return false;
                }
            }
            return true;
        }

        public void AttachRequirements(Entity entity)
        {
            int counter = 0;
            var entityManager = ECS.EntityManager;

            if (HasRequirements)
            {
                foreach (IUnlockRequirement unlockRequirement in Requirements)
                {
                    unlockRequirement.AddRequirementData(entityManager, entity);

                    // Example: two requirements with counts 2 and 1 give a counter of 3, which
                    // each later decrement moves toward zero.
                    counter += unlockRequirement.RequirementCount;
                }
            }
            
            if (counter > 0)
            {
                entityManager.AddComponentData(entity, new RequirementCounterComponent{ Value = counter });
                entityManager.AddComponent<EntityLockedComponent>(entity);
            }
            else
            {
                // With nothing to count, the entity gets EntityUnlockedComponent and no counter.
                entityManager.AddComponent<EntityUnlockedComponent>(entity);
            }
        }
    }
}
