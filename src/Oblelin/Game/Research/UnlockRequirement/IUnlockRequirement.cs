using Engine.GeneralECS;
using System;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Database;
using Oblelin.Engine;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    /// <summary>
    /// RequirementCount is read with RequirementCounterComponent when tracking how many
    /// requirements remain.
    /// </summary>
    public interface IUnlockRequirement
    {
        /// <summary>
        /// The number of requirements for this
        /// </summary>
        public int RequirementCount { get; }

        /// <summary>
        /// Answers whether the unlock requirement is met.
        /// </summary>
        public bool AreRequirementsMet();

        /// <summary>
        /// Adds requirement data to the given entity
        /// </summary>
        /// <param name="entity">The entity which requirement data will be added</param>
        public void AddRequirementData(EntityManager entityManager, Entity entity);

        /// <summary>
        /// Callers Listen for changes and must Release the same delegate once they stop caring.
        /// </summary>
        public IEventHandle GetEventHandle();
    }

    /// <summary>
    /// Count of requirements still tracked on the entity.
    /// </summary>
    public struct RequirementCounterComponent : IComponentData
    {
        public int Value;
    }

    /// <summary>
    /// Player level needed to unlock.
    /// </summary>
    public struct RequiresPlayerLevelComponent : IComponentData
    {
        public int Value;
    }

    /// <summary>
    /// Promotion level needed to unlock.
    /// </summary>
    public struct RequiresPromotionLevelComponent : IComponentData
    {
        public int Value;
    }

    public interface IEventHandle
    {
        public void Listen( Action action);

        public void Release( Action action);
    }

    /// <summary>
    /// Has only MoreThanOrEqual; ValueComparison gives the full set.
    /// </summary>
    public enum CompareChoices
    {
        MoreThanOrEqual
    }

    /// <summary>
    /// Implicit values 0 to 4 run from strictest-below to strictest-above.
    /// </summary>
    public enum ValueComparison
    {
        LessThan,
        LessThanOrEqual,
        Equal,
        MoreThanOrEqual,
        MoreThan
    }

    /// <summary>
    /// The first member names one mission; the other two count completed missions by kind.
    /// </summary>
    public enum MissionRequirementType
    {
        SpecificMissionCompleted,
        NumberOfStoryMissionsCompleted,
        NumberOfRandomMissionsCompleted
    }
}
