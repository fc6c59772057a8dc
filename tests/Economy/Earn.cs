using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.Economy;
using Oblelin.Game.Building;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.UI;
using Oblelin.Game.UI.Production;
using Oblelin.Game.UI.WorldMap;
using Oblelin.Game.Visitor.UI;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.Combat;
using Oblelin.Tests.SaveLoad;
using Unity.Collections;
using Unity.Entities;
using Xunit;

namespace Oblelin.Tests.Economy
{
    /// <summary>
    /// What a new game's player does to earn what the base costs: the world map's resource point
    /// for planks and wood, the depot's console for money, the farmhouse's crop for grain.
    /// </summary>
    internal static class Earn
    {
        private static IStorage Warehouse => InventorySystem.Instance.GetStorage(StorageType.Warehouse);

        private static ConfigId Wood => EconomyGame.Item("Wood").Id;

        /// <summary>
        /// The player's day at the world map's resource point: the HUD's world map key, a click on
        /// its marker and its panel's start; the collection's reveal button and any key, which end
        /// the day, and the day's report's next turn; runs until the world map's end of the day is
        /// over. Returns the point's rewards.
        /// </summary>
        public static List<ItemQuantity> ResourcePoint()
        {
            PointOfInterestData point = WorldMapPointTests.Start(PointOfInterestType.ResourceCollect);
            var screen = (WorldMapUI)UIManager.Instance.CurrentScreen;
            var reveal = screen.transform.Find("ResourceCollectUI/RevealButton").GetComponent<OblelinButton>();
            PlayedGame.RunUntil(() => reveal.Interactable);
            TestGame.Click(screen, "ResourceCollectUI/RevealButton");
            WorldMapPointTests.EndTheDay();
            return ((ResourceCollectData)point.MissionData).Rewards;
        }

        /// <summary>
        /// The resource point played day after day until the warehouse holds the planks.
        /// </summary>
        public static void Planks(int count)
        {
            while (Warehouse.GetQuantity(ProductionTests.PLANKS) < count)
            {
                ResourcePoint();
            }
        }

        /// <summary>
        /// The player sells the warehouse's wood at the depot, as much as the sum wants, playing
        /// the resource point for more wood, until the money reaches the sum.
        /// </summary>
        public static void Money(ulong sum)
        {
            ulong cost = (ulong)EconomyGame.Item("Wood").Cost;
            while (MoneyHelper.CurrentMoney < sum)
            {
                if (Warehouse.GetQuantity(Wood) == 0)
                {
                    ResourcePoint();
                }
                Sell((int)System.Math.Min((ulong)Warehouse.GetQuantity(Wood), (sum - MoneyHelper.CurrentMoney + cost - 1) / cost));
            }
        }

        /// <summary>
        /// At the console of the depot (built from the build menu at (19, 3) if the base has none)
        /// the player clicks a wood stack of the sell window once for each unit, then the sell
        /// button: the units are sold for their cost.
        /// </summary>
        public static void Sell(int units)
        {
            Entity depot = Buildings().FirstOrDefault(b => ECS.GetConfig<BuildingConfig>(b).name == "Depot");
            if (depot == Entity.Null)
            {
                Planks(1);
                depot = BuildMenu.Build(1, 6, 19f, 3f);
            }
            var console = BuildMenu.Interact<OpenSellUIInteractionExecutor>(depot);
            OblelinSellWindowUI window = Framework.Hud.Window<OblelinSellWindowUI>();
            var stacks = Framework.Hud.Stacks(window, "m_storageItemView");
            for (int i = 0; i < units; i++)
            {
                InventoryItemUI stack = Enumerable.Range(0, stacks.Count).Select(s => stacks[s].GetComponent<InventoryItemUI>())
                    .First(s => s.Data.ItemConfigId == Wood && s.Data.Quantity > 0);
                ((OblelinButton)TestGame.Get(stack, "m_oblelinButton")).OnClick.Invoke();
            }
            ((OblelinButton)TestGame.Get(TestGame.Get(window, "m_sellListUI"), "m_sellButton")).OnClick.Invoke();
            BuildMenu.Close(console, window);
        }

        /// <summary>
        /// The player's crop: at the console of the farmhouse (built from the build menu at
        /// (23, 9) if the base has none) the crop is picked; overnight (the day ended at the
        /// resource point) it grows to wait for its collection, which the slot's harvest button
        /// makes: its grain reaches the warehouse.
        /// </summary>
        public static void Grain()
        {
            Entity farm = Buildings().FirstOrDefault(b => ECS.GetConfig<BuildingConfig>(b).name == "Farmhouse");
            if (farm == Entity.Null)
            {
                Planks(1);
                farm = BuildMenu.Build(3, 4, 23f, 9f);
            }
            var console = BuildMenu.Interact<OpenFarmHouseUIExecutor>(farm);
            FarmHouseUI window = Framework.Hud.Window<FarmHouseUI>();
            ((OblelinButton)TestGame.Get(((ListView)TestGame.Get(TestGame.Get(window, "m_farmingSelector"), "m_listView"))[0], "m_itemButton")).OnClick.Invoke();
            TestGame.RunFrames(2);
            BuildMenu.Close(console, window);
            ResourcePoint();
            console = BuildMenu.Interact<OpenFarmHouseUIExecutor>(farm);
            window = Framework.Hud.Window<FarmHouseUI>();
            TestGame.Click(((ListView)TestGame.Get(TestGame.Get(window, "m_slots"), "m_listView"))[0], "HarvestButton");
            // The slot's view refreshes four yields after the collection.
            TestGame.RunFrames(5);
            BuildMenu.Close(console, window);
        }

        private static Entity[] Buildings()
        {
            using NativeArray<Entity> buildings = ECS.CreateReadOnlyQuery<BuildingComponent>().ToEntityArray(Allocator.Temp);
            return buildings.ToArray();
        }
    }
}
