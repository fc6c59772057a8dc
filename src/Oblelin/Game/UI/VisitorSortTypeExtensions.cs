/*
 * Sorting helpers for visitor entities. They map each VisitorSortType to a localized dropdown
 * label and to a comparison function, and wrap comparisons in a small IComparer struct. The
 * comparison functions read component data from each entity through ECS lookups, so every entity
 * being sorted needs the component its sort type reads.
 */
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts.Level;
using I2.Loc;
using System;
using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public static class VisitorSortTypeExtensions
    {
        /// <summary>
        /// Adapts a Comparison delegate to IComparer; Compare calls the delegate directly, so
        /// CompareFunc must be set before use.
        /// </summary>
        public struct Comparer<Entity> : IComparer<Entity>
        {
            public Comparison<Entity> CompareFunc;

            public int Compare(Entity x, Entity y)
            {
                return CompareFunc.Invoke(x, y);
            }
        }


        /// <summary>
        /// Any sort type not listed gets an empty LocalizedString rather than an error.
        /// </summary>
        public static LocalizedString GetSortLocalizedString(this VisitorSortType sortType)
        {
            switch (sortType)
            {
                case VisitorSortType.Class:
                    return (LocalizedString)"UI/ui_dropdown_desc_class";
                case VisitorSortType.Rarity:
                    return (LocalizedString)"UI/ui_dropdown_desc_rarity";
                case VisitorSortType.Level:
                    return (LocalizedString)"UI/ui_dropdown_desc_level";
                case VisitorSortType.HiringCost:
                    return (LocalizedString)"UI/ui_dropdown_desc_hiringCost";
                default:
                    return new LocalizedString();
            }
        }

        /// <summary>
        /// Get a comparer with a specified compare function
        /// </summary>
        public static IComparer<Entity> CreateComparer(Comparison<Entity> compareFunc)
        {
            return new Comparer<Entity>(){CompareFunc=compareFunc};
        }


        /// <summary>
        /// For sort types that GetComparison does not handle, the wrapped function is null.
        /// </summary>
        public static IComparer<Entity> GetComparer(this VisitorSortType sortType)
        {
            return new Comparer<Entity>() { CompareFunc = GetComparison(sortType) };
        }

        /// <summary>
        /// Get a default comparison function from a sorttype
        /// </summary>
        public static Comparison<Entity> GetComparison(this VisitorSortType sortType)
        {
            // Returns null for any value other than the four listed.
            switch (sortType)
            {
                case VisitorSortType.Class:
                    return new Comparison<Entity>(ClassSort);
                case VisitorSortType.Rarity:
                    return new Comparison<Entity>(RaritySort);
                case VisitorSortType.Level:
                    return new Comparison<Entity>(LevelSort);
                case VisitorSortType.HiringCost:
                    return new Comparison<Entity>(HiringCostSort);
                default: return null;
            }
        }

        /// <summary>
        /// A default comparer by name
        /// </summary>
        public static Comparer<Entity> NameComparer
        {
            // Each access creates a new comparer struct.
            get
            {
                return new Comparer<Entity>() { CompareFunc=NameSort };
            }
        }

        /// <summary>
        /// A default comparer by job
        /// </summary>
        public static Comparer<Entity> JobComparer
        {
            get
            {
                return new Comparer<Entity>() { CompareFunc = JobAssignedSort};
            }
        }

        /// <summary>
        /// A sorting function for names.
        /// </summary>
        public static int NameSort(this Entity a, Entity b)
        {
            // Orders by the names' own CompareTo, so names sort in ascending order.
            var aName = ECS.GetObject<EntityNameComponent>(a).Name;
            var bName = ECS.GetObject<EntityNameComponent >(b).Name;
            return aName.CompareTo(bName);
        }

        /// <summary>
        /// A sorting function for class.
        /// </summary>
        public static int ClassSort(Entity a, Entity b)
        {
            var aClass = ECS.Get<CharacterClassComponent>(a).Class;
            var bClass = ECS.Get<CharacterClassComponent>(b).Class;
            // Sorts ascending by class: a negative difference puts a first.
            return aClass - bClass;
        }

        /// <summary>
        /// A sorting function for rarity.
        /// </summary>
        public static int RaritySort(Entity a, Entity b)
        {
            var aRarity = ECS.Get<VisitorRarityComponent>(a).Value;
            var bRarity = ECS.Get<VisitorRarityComponent>(b).Value;
            // The operands are reversed so that higher rarity comes first: a rarity of 3 against 1
            // gives -2, which puts a first.
            return bRarity - aRarity;
        }

        /// <summary>
        /// A sorting function for level.
        /// </summary>
        public static int LevelSort(Entity a, Entity b)
        {
            var aLevel = ECS.GetObject<BaseLevelData>(a).Level;
            var bLevel = ECS.GetObject<BaseLevelData>(b).Level;
            // Sorts ascending by level.
            return aLevel - bLevel;
        }

        /// <summary>
        /// A sorting function for recruitment fees.
        /// </summary>
        public static int HiringCostSort(Entity a, Entity b)
        {
            var aFee = ECS.Get<VisitorRecruitmentFeeComponent>(a).RecruitmentFee;
            var bFee = ECS.Get<VisitorRecruitmentFeeComponent>(b).RecruitmentFee;
            // Sorts ascending by fee; the difference is cast to int, and sorts use only its sign.
            return (int)(aFee - bFee);
        }

        /// <summary>
        /// Puts entities without an assigned job slot before entities with one. Two entities that
        /// are both assigned, or both unassigned, compare equal.
        /// </summary>
        public static int JobAssignedSort(Entity a, Entity b)
        {
            var aSlot = JobSystemHelper.GetAssignedSlot(a);
            var bSlot = JobSystemHelper.GetAssignedSlot(b);

            if (bSlot == null && aSlot == null)
                return 0;
            if (bSlot != null && aSlot != null)
                return 0;

            // Exactly one slot is null at this point. If b is assigned then a is not, so a goes
            // first with -1.
            if (bSlot != null)
                return -1;
            if (aSlot != null)
                return 1;

            return 0;
        }
    }
}
