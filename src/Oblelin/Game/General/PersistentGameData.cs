/*
 * Serializable record of persistent game state, made of unlock flags and sets of ids.
 * GeneratePropertyBag lets Unity.Properties-based serialization visit its fields. FormerName maps
 * data stored under the name GameDataSave onto this type.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Building.Interactions;
using Unity.Properties;
using Unity.Serialization;

namespace Oblelin.Game.General
{
    [Serializable]
    [GeneratePropertyBag]
    [FormerName("GameDataSave")]
    public class PersistentGameData
    {
        public bool BaseCampUnlocked;
        public HashSet<GameFeature> UnlockedFeatures;
        /// <summary>
        /// This set is initialised inline while the others are set in the constructor; both paths
        /// run for an instance built with new.
        /// </summary>
        public HashSet<UniqueId> ConvertedResources = new HashSet<UniqueId>();
        public HashSet<UniqueId> KilledTargets;
        public HashSet<ConfigId> UnlockConfigs;
        public HashSet<BuildingConsoleType> UnlockedConsoles;
        public bool ShowPopOutTutorial;
        public HashSet<ConfigId> ExecutedEventActionConfigs;
        public bool IsMerchantUnlocked;

        public PersistentGameData()
        {
            UnlockedFeatures = new HashSet<GameFeature>();
            KilledTargets = new HashSet<UniqueId>();
            UnlockConfigs = new HashSet<ConfigId>();
            UnlockedConsoles = new HashSet<BuildingConsoleType>();
            ExecutedEventActionConfigs = new HashSet<ConfigId>();
            // ShowPopOutTutorial is the only flag that defaults to true; the unlock flags start
            // false.
            ShowPopOutTutorial = true;
            IsMerchantUnlocked = false;
            BaseCampUnlocked = false;
        }
    }
}
