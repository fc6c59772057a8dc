/*
 * Turns a list of action configs into reward rows in a list view: one row per unlock or money
 * reward and one row per item of an item reward. Setup clears the list and then passes each config
 * to SetupRewardUI. SetupRewardUI tests the config against the unlock, item and money config types
 * in that order and handles only the first match. For unlocks and money it picks a
 * GlobalUIConfig.ActionConfigType key and reads that key's icon, title and parameterised
 * description from the shared RewardIconMap. It then fills the description's first parameter
 * through SetParamPackValue.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Cantina;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Item;
using Oblelin.Game.Localization;
using Oblelin.Game.Production;
using Oblelin.Game.WorldMap;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI
{
    public class RewardListViewUI : UIWidget
    {
        /// <summary>
        /// The list view that owns the spawned reward rows; Count and Clear pass straight through
        /// to it.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("m_rewardListView")]
        private ListView m_actionCongfigListView;

        /// <summary>
        /// Prefab the list view instantiates for every reward row, whatever the reward kind.
        /// </summary>
        [SerializeField]
        [FormerlySerializedAs("m_rewardItemPrefab")]
        private RewardElementUI m_elementUIPrefab;

        public int Count => m_actionCongfigListView.Count;

        public void Clear()
        {
            m_actionCongfigListView.Clear();
        }

        /// <summary>
        /// Rebuilds the rows from scratch, so calling it again replaces the rows rather than
        /// appending. An empty list leaves the view empty, and a config that matches no known type
        /// adds nothing and only logs an error.
        /// </summary>
        public void Setup(IReadOnlyList<ActionConfig> actionConfigs)
        {
            m_actionCongfigListView.Clear();

            foreach (var actionConfig in actionConfigs)
            {
                SetupRewardUI(actionConfig);
            }
        }

        /// <summary>
        /// Each branch returns after adding its rows, so a config is shown by its first matching
        /// type only.
        /// </summary>
        private void SetupRewardUI(ActionConfig actionType)
        {
            RewardElementUI element = null;

            Sprite icon = null;

            LocalizationStringParmPack paramDescription = default;

            var description = string.Empty;

            // Stays Empty when the unlock switch below matches no sub-case, and that Empty key is
            // then still used for the title and description lookups.
            GlobalUIConfig.ActionConfigType actionConfigtype =
                GlobalUIConfig.ActionConfigType.Empty;

            var tempUnlockActionConfig = actionType as UnlockActionConfig;
            if (null != tempUnlockActionConfig)
            {
                switch (tempUnlockActionConfig.UnlockType)
                {
                    // Dish recipes get the cooking recipe icon. Any other unlock data gets the
                    // weapon and gear crafting icon, including data that is not a ProductionConfig
                    // at all: the as-cast gives null and the is-test fails.
                    case UnlockActionType.UnlockProduction:
                        var productionConfig = tempUnlockActionConfig.GetUnlockData() as ProductionConfig;
                        if (productionConfig is DishConfig)
                        {
                            icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                                .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockCookingRecipe].Icon;

                            actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockCookingRecipe;
                        }
                        else
                        {
                            icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                                .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockCraftWeaponGear].Icon;

                            actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockCraftWeaponGear;
                        }

                        break;

                    case UnlockActionType.UnlockWorldMapZone:
                        icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                            .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockWorldMapZone].Icon;

                        actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockWorldMapZone;

                        break;

                    // Only the employee management and expedition consoles have keys here; any
                    // other console type leaves the key at Empty.
                    case UnlockActionType.UnlockBuildingConsoleType:
                        var consoleType = (BuildingConsoleType) tempUnlockActionConfig.GetUnlockData();
                        if (consoleType == BuildingConsoleType.EmployeeManagement)
                        {
                            icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                                .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockEmployeeManagementConsole].Icon;

                            actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockEmployeeManagementConsole;
                        }
                        else if (consoleType == BuildingConsoleType.Expedition)
                        {
                            icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                                .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockCrewExpeditionConsole].Icon;

                            actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockCrewExpeditionConsole;
                        }

                        break;

                    // Unlike the other cases, an unrecognised point-of-interest type throws
                    // instead of logging, which ends Setup for the whole list.
                    case UnlockActionType.UnlockWorldMapPOI:
                        var poiType =
                            (tempUnlockActionConfig.GetUnlockData() as PointOfInterestConfig).Type;

                        switch (poiType)
                        {
                            case PointOfInterestType.ResourceCollect:
                                icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                                    .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockResourceCollectionPoi]
                                    .Icon;

                                actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockResourceCollectionPoi;

                                break;
                            case PointOfInterestType.Dilemma:
                                icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                                    .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockDilemmaPoi].Icon;

                                actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockDilemmaPoi;

                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        break;

                    // Only the "BuildMode" name is recognised; any other UI object name keeps the
                    // Empty key.
                    case UnlockActionType.UnlockUIObject:
                        var uiName = tempUnlockActionConfig.GetUnlockData();
                        if (uiName.Equals("BuildMode"))
                        {
                            icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                                .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockBuildMode].Icon;

                            actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockBuildMode;
                        }

                        break;

                    case UnlockActionType.UnlockResearch:
                        icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                            .RewardIconMap[GlobalUIConfig.ActionConfigType.UnlockResearchTreeResearches].Icon;
                    
                        actionConfigtype = GlobalUIConfig.ActionConfigType.UnlockResearchTreeResearches;
                        
                        break;

                    default:
                        Debug.LogError("Unlock action type do not exist!");
                        break;
                }

                // Shared by every unlock case: the title and description come from the key chosen
                // above, in lookups separate from the icon lookup.
                paramDescription = SingletonScriptableObject<GlobalUIConfig>.Instance
                    .RewardIconMap[actionConfigtype].ParamDescription;

                description = (string) SingletonScriptableObject<GlobalUIConfig>.Instance.RewardIconMap[actionConfigtype]
                    .Title;
                
                element = m_actionCongfigListView.Add(m_elementUIPrefab);

                // The value put into the description's first parameter depends on the unlock type.
                // Research unlocks show the unlock data's ToString text, zone unlocks show the
                // zone's name, and every other unlock gets an empty string.
                if (tempUnlockActionConfig.UnlockType == UnlockActionType.UnlockResearch)
                {

                    var unlockData = tempUnlockActionConfig.GetUnlockData();
                    element.Setup(icon, description,
                        SetParamPackValue(paramDescription, unlockData.ToString()));
                }
                else if(tempUnlockActionConfig.UnlockType == UnlockActionType.UnlockWorldMapZone)
                {
                    
                    var zoneConfig = (ZoneConfig)tempUnlockActionConfig.GetUnlockData();
                    
                    element.Setup(icon, description,
                        SetParamPackValue(paramDescription, zoneConfig.Name));
                }
                else
                {
                    element.Setup(icon, description,
                        SetParamPackValue(paramDescription, string.Empty));
                }
                
                return;
            }

            var tempItemActionConfig = actionType as ItemActionConfig;
            if (null != tempItemActionConfig)
            {
                // Adds one row per item, each set up from the item entry alone; an item reward
                // with no items adds no row.
                var items = tempItemActionConfig.Items;
                for (var i = 0; i < items.Count; i++)
                {
                    element = m_actionCongfigListView.Add(m_elementUIPrefab);
                    element.Setup(items[i]);
                }

                return;
            }

            var tempMoneyActionConfig = actionType as MoneyActionConfig;
            if (null != tempMoneyActionConfig)
            {
                // A reward that takes money away is logged and skipped, so it adds no row.
                if (tempMoneyActionConfig.CurrentMoneyActionType == MoneyActionType.Reduce)
                {
                    Debug.LogError($"why the reward {tempMoneyActionConfig.name} is reduce player's money???");

                    return;
                }

                icon = SingletonScriptableObject<GlobalUIConfig>.Instance
                    .RewardIconMap[GlobalUIConfig.ActionConfigType.Currency].Icon;

                actionConfigtype = GlobalUIConfig.ActionConfigType.Currency;

                description = (string) SingletonScriptableObject<GlobalUIConfig>.Instance.RewardIconMap[actionConfigtype]
                    .Title;
                element = m_actionCongfigListView.Add(m_elementUIPrefab);
                var moneyAmount = tempMoneyActionConfig.MoneyAmount;
                paramDescription = SingletonScriptableObject<GlobalUIConfig>.Instance
                    .RewardIconMap[actionConfigtype].ParamDescription;
                // The amount is passed twice: once formatted into the description's first
                // parameter and once as a separate argument to the row. For example, an amount of
                // 250 sets that parameter's Value to "250".
                element.Setup(icon, description,
                    SetParamPackValue(paramDescription, moneyAmount),
                    moneyAmount);

                return;
            }

            Debug.LogError("Action Config Type Do Not Exist !!!");
        }

        /// <summary>
        /// Returns the pack with its parameter array replaced by a new one-element array. That
        /// array's single entry is the pack's first parameter with Value set to value.ToString(),
        /// and any parameters after the first are dropped. A pack whose array is null or empty is
        /// returned as it is, so a description without placeholders works with any value.
        /// </summary>
        private LocalizationStringParmPack SetParamPackValue<T>(LocalizationStringParmPack pack, T value)
        {
            var ret = pack;
            var paramValueBuff = new I2.Loc.LocalizationParamsManager.ParamValue[1];
            if (pack.ParamsArray.IsNullOrEmpty())
            {
                return ret;
            }

            var tempParam = pack.ParamsArray[0];
            // ToString on the generic value lets the same method take the string values and the
            // numeric money amount that SetupRewardUI passes in.
            tempParam.Value = value.ToString();
            paramValueBuff[0] = tempParam;
            ret.ParamsArray = paramValueBuff;
            return ret;
        }
    }
}
