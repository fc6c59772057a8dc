/*
 * Tests the inventory system's storages, its equipment assignment and the HUD's warehouse window.
 * The plain storage tests each build an EconomyGame, add or remove item quantities through
 * IStorage, and read the result back as per-stack quantities, capacity counts and captured storage
 * events. The window tests instead start a played game, earn a resource point, and drive the HUD's
 * toggle and the storage view through private fields. Each game sits in a using declaration, so
 * its state is torn down before the next test. The helpers at the end turn storages into quantity
 * arrays and make character entities whose equipment buffer can be read by slot.
 */
using System.Linq;
using Game.Combat.Scripts.Equipment.Base;
using Oblelin.Game;
using Oblelin.Game.Character;
using Oblelin.Game.Equipment;
using Oblelin.Game.Handbook;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Unity.Entities;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Oblelin.Tests.Framework;
using UnityEngine.EventSystems;
using Xunit;

namespace Oblelin.Tests.Economy
{
    public class InventoryTests
    {
        /// <summary>
        /// Looked up on every call rather than cached, so a test sees whatever storage the
        /// inventory system holds at that moment, including one rebuilt by a load.
        /// </summary>
        private static IStorage Storage(StorageType type) => InventorySystem.Instance.GetStorage(type);

        [Fact]
        public void EquipmentAddedToTheWarehouseIsAnnouncedAndUnlocksItsHandbookEntry()
        {
            using var game = new EconomyGame();
            var added = EconomyGame.Listen(StorageEvents.WAREHOUSE_ITEM_ADDED);
            ItemConfig vest = EconomyGame.Item("Vest");

            // Two vests in one Add should raise a single added event whose list holds two changes.
            Storage(StorageType.Warehouse).Add(new ItemQuantity(vest, 2));

            Assert.Equal(2, Storage(StorageType.Warehouse).GetQuantity(vest.Id));
            Assert.Equal(2, Assert.Single(added).ItemList.Count);
            Assert.True(HandbookManager.Instance.HasUnlockedHandbookEntry(vest.Id));
        }

        [Fact]
        public void AddedItemsFillTheOpenStackBeforeStartingNewOnes()
        {
            using var game = new EconomyGame();
            ItemConfig wood = EconomyGame.Item("Wood");
            IStorage warehouse = Storage(StorageType.Warehouse);
            warehouse.Add(new ItemQuantity(wood, 7));

            // With stacks of 10, the open stack of 7 takes 3 to reach 10, and the remaining 12
            // become a full stack and a stack of 2.
            warehouse.Add(new ItemQuantity(wood, 15));

            Assert.Equal(new[] { 10, 10, 2 }, Quantities(warehouse));
            Assert.Equal(3, warehouse.UsedCapacity);
        }

        [Fact]
        public void RemovingEmptiesTheLastStacksFirst()
        {
            using var game = new EconomyGame();
            ItemConfig wood = EconomyGame.Item("Wood");
            IStorage warehouse = Storage(StorageType.Warehouse);
            // 25 wood makes stacks of 10, 10 and 5.
            warehouse.Add(new ItemQuantity(wood, 25));
            var removed = EconomyGame.Listen(StorageEvents.WAREHOUSE_ITEM_REMOVED);

            // Removing 7 deletes the last stack of 5 and takes 2 from the one before it, leaving
            // 10 and 8; the event lists the delete before the partial removal.
            warehouse.Remove(new ItemQuantity(wood, 7));

            Assert.Equal(new[] { 10, 8 }, Quantities(warehouse));
            Assert.Equal(2, warehouse.UsedCapacity);
            Assert.Equal(new[] { ItemStackChangeData.DataType.DeleteStack, ItemStackChangeData.DataType.RemoveItem },
                Assert.Single(removed).ItemList.Select(change => change.EventDataType));

            // A purchase order's delivery takes its total across the matching stacks.
            warehouse.RemoveFrom(stack => stack.ItemConfigId == wood.Id, 12);

            // RemoveFrom works from the first matching stack instead: it takes all 10 from the
            // first stack and 2 from the 8, leaving a single stack of 6 out of 18.
            Assert.Equal(new[] { 6 }, Quantities(warehouse));
            Assert.Equal(new[] { 10, 2 }, removed[1].ItemList.Select(change => change.ChangedQuantity.Quantity));
        }

        [Fact]
        public void AFullShopTakesOnlyWhatFitsItsOpenStack()
        {
            using var game = new EconomyGame();
            ItemConfig wood = EconomyGame.Item("Wood");
            IStorage shop = Storage(StorageType.ShopInventory);
            // Fills every slot but one with full stacks and leaves one open stack of 7; for a
            // capacity of 5 this would be 47 wood in five stacks.
            shop.Add(new ItemQuantity(wood, 10 * (shop.MaxCapacity - 1) + 7));

            Assert.Equal(shop.MaxCapacity, shop.UsedCapacity);
            // Only the 3 units that still fit the open stack can go in; 4 would need a new slot,
            // and a vest always needs its own stack.
            Assert.True(shop.CanAdd(new ItemQuantity(wood, 3)));
            Assert.False(shop.CanAdd(new ItemQuantity(wood, 4)));
            Assert.False(shop.CanAdd(new ItemStackInstance(EconomyGame.Item("Vest"), 1)));
        }

        [Fact]
        public void AStorageRefusesItemTypesOutsideItsMask()
        {
            using var game = new EconomyGame();
            IStorage shop = Storage(StorageType.ShopInventory);
            var ration = new ItemQuantity(EconomyGame.Item("Ration"), 1);

            // Rations are Cuisine items, which the shop has no sub storage for.
            Assert.False(shop.CanAdd(ration));
            // Add does not throw on a refused type; it logs and leaves the quantity at zero.
            shop.Add(ration);

            Assert.Equal(0, shop.GetQuantity(ration.ItemID));
            Assert.Contains("there is no sub storage for Cuisine", TestGame.Log);
        }

        /// <summary>
        /// A new game's player back from the world map's resource point: the HUD's inventory
        /// toggle opens the warehouse's window, which lists the stacks collected, and closes it.
        /// </summary>
        [Fact]
        public void TheHudsInventoryToggleOpensTheWarehouseWindowAndClosesIt()
        {
            using var game = new SaveLoad.PlayedGame();
            Earn.ResourcePoint();
            // The toggle is a private field of the HUD's menu button group, so it is read by name.
            var toggle = (OblelinToggle)TestGame.Get(UIManager.Instance.CurrentScreen.GetComponentInChildren<MenuButtonGroup>(), "m_inventoryToggle");
            var click = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };

            toggle.OnPointerClick(click);
            // Hud.Window waits until the inventory window is the open modal window and returns it.
            InventoryWindowUI window = Hud.Window<InventoryWindowUI>();
            var stacks = Hud.Stacks(window, "m_storageItemView");
            Assert.Equal(new[] { "All" }, Hud.Texts(window, "StorageItemView/ItemTypeMasksSelectorUI/SelectionGroupUI/ListView"));
            // The window should show the warehouse's stacks in the same order and with the same
            // quantities.
            Assert.Equal(Storage(StorageType.Warehouse).GetAllItems().Select(i => (i.ItemConfigId, i.Quantity)),
                Enumerable.Range(0, stacks.Count).Select(i => stacks[i].GetComponent<InventoryItemUI>().Data).Select(i => (i.ItemConfigId, i.Quantity)));
            toggle.OnPointerClick(click);
            // Closing is animated, so the test waits for the window to deactivate before checking
            // that it has left the modal container.
            FrameworkScope.RunUntil(() => !window.gameObject.activeSelf);

            Assert.False(ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>());
            Assert.False(toggle.IsOn);

            // Opened again while it still hides, the window stays open.
            toggle.OnPointerClick(click);
            Hud.Window<InventoryWindowUI>();
            toggle.OnPointerClick(click);
            // A close immediately followed by an open, while the window is still hiding, must end
            // with it open and the toggle on.
            toggle.OnPointerClick(click);
            Hud.Window<InventoryWindowUI>();
            TestGame.RunFrames(60);
            Assert.True(window.gameObject.activeSelf);
            Assert.True(ModalWindowContainer.CurrentScreenHasWindow<InventoryWindowUI>());
            Assert.True(toggle.IsOn);
            Assert.DoesNotContain("Error:", TestGame.Log);
        }

        /// <summary>
        /// The warehouse window's view, shown, set up again for the same warehouse with a filter
        /// (as the recycler's filters it) lists only the stacks that pass the filter.
        /// </summary>
        [Fact]
        public void TheShownStorageViewSetUpAgainWithAFilterListsOnlyWhatPassesIt()
        {
            using var game = new SaveLoad.PlayedGame();
            Earn.ResourcePoint();
            var toggle = (OblelinToggle)TestGame.Get(UIManager.Instance.CurrentScreen.GetComponentInChildren<MenuButtonGroup>(), "m_inventoryToggle");
            toggle.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            InventoryWindowUI window = Hud.Window<InventoryWindowUI>();
            // The storage view is also a private field, of the window, read by name.
            var view = (StorageItemViewUI)TestGame.Get(window, "m_storageItemView");
            ItemConfig planks = EconomyGame.Item("Planks");

            // Calling Setup again on the shown view with a predicate rebuilds its list with only
            // the stacks that pass.
            view.Setup(Storage(StorageType.Warehouse), GlobalUIConfig.Instance.DefaultItemTypeUIGroup, stack => stack.ItemConfigId == planks.Id);

            var stacks = Hud.Stacks(window, "m_storageItemView");
            // The resource point's earnings hold a single stack of 10 planks, the only stack that
            // passes the filter.
            Assert.Equal(new[] { (planks.Id, 10) },
                Enumerable.Range(0, stacks.Count).Select(i => stacks[i].GetComponent<InventoryItemUI>().Data).Select(i => (i.ItemConfigId, i.Quantity)));
            Assert.DoesNotContain("Error:", TestGame.Log);
        }

        [Fact]
        public void AStorageTypeNeverCreatedGivesTheSharedEmptyStorage()
        {
            using var game = new EconomyGame();

            // A storage type that was never created falls back to the shared empty storage, and
            // the lookup logs the missing type.
            Assert.Same(InventorySystem.Instance.EMPTY_STORAGE, Storage(StorageType.Inventory));
            Assert.Contains("there is no Inventory type of storage in system", TestGame.Log);
        }

        [Fact]
        public void ALoadedInventoryHasTheSavedStacksAndAnnouncesOnlyLaterChanges()
        {
            using var game = new EconomyGame();
            ItemConfig wood = EconomyGame.Item("Wood");
            Storage(StorageType.Warehouse).Add(new ItemQuantity(wood, 12));
            Storage(StorageType.Warehouse).Add(new ItemQuantity(EconomyGame.Item("Vest"), 1));
            var saved = Storage(StorageType.Warehouse).GetAllItems();
            InventorySystemSave save = InventorySystem.Instance.SaveData();
            // Listening only after the save means the events captured below come from the load
            // itself and from later changes.
            var added = EconomyGame.Listen(StorageEvents.WAREHOUSE_ITEM_ADDED);

            InventorySystem.Instance.LoadData(save);

            IStorage warehouse = Storage(StorageType.Warehouse);
            Assert.Equal(saved, warehouse.GetAllItems());
            // 12 wood in stacks of 10 and 2 plus one vest gives 3 used slots.
            Assert.Equal(3, warehouse.UsedCapacity);
            // Restoring the saved stacks must not announce them as added items; only the Add after
            // the load does.
            Assert.Empty(added);
            warehouse.Add(new ItemQuantity(wood, 1));
            Assert.Single(added);
        }

        [Fact]
        public void EquipmentGoesOnlyToWhoMeetsItsRequirementsAndIsWornByOneAtATime()
        {
            using var game = new EconomyGame();
            Storage(StorageType.Warehouse).Add(new ItemQuantity(EconomyGame.Item("Vest"), 1));
            ItemStackInstance vest = Storage(StorageType.Warehouse).GetAllItems()[0];
            Entity weak = Character(security: 2), strong = Character(security: 3), other = Character(security: 5);
            EquipmentAssignSystem equipment = EquipmentAssignSystem.Instance;

            // A character needs a Security of at least 3 to be given the vest; 2 is not enough.
            Assert.False(equipment.CanGiveEquipmentTo(vest, weak));
            Assert.True(equipment.CanGiveEquipmentTo(vest, strong));

            equipment.GiveEquipmentTo(vest, strong, EquipmentSlot.Armor);
            // Giving the same vest to a second character takes it off the first, so one instance
            // is worn by one character at a time.
            equipment.GiveEquipmentTo(vest, other, EquipmentSlot.Armor);

            Assert.Equal(ItemInstanceID.EmptyID, Worn(strong, EquipmentSlot.Armor));
            Assert.Equal(vest.InstanceID, Worn(other, EquipmentSlot.Armor));
            Assert.Equal(other, equipment.AssignedEquipment[vest.InstanceID].Entity);

            // Replaces the whole attributes component, dropping Security below the vest's
            // requirement.
            EconomyGame.Entities.SetComponentData(other, new CharacterAttributesComponent { Security = 1 });
            // Rechecking the character strips the vest from its slot and drops its assignment
            // entry.
            equipment.RemoveIllegalEquipments(other);

            Assert.Equal(ItemInstanceID.EmptyID, Worn(other, EquipmentSlot.Armor));
            Assert.Empty(equipment.AssignedEquipment);
        }

        /// <summary>
        /// Copies each stack's quantity in storage order, so assertions can compare the whole stack
        /// layout at once.
        /// </summary>
        private static int[] Quantities(IStorage storage)
        {
            var items = storage.GetAllItems();
            var quantities = new int[items.Count];
            for (int i = 0; i < items.Count; i++)
            {
                quantities[i] = items[i].Quantity;
            }
            return quantities;
        }

        private static Entity Character(float security)
        {
            Entity character = EconomyGame.Entities.CreateEntity();
            EconomyGame.Entities.AddComponentData(character, new CharacterAttributesComponent { Security = security });
            // Sets up the character's equipment as the player config does, which gives it the
            // equipment buffer that Worn reads.
            GameConfiguration.Instance.PlayerConfig.PlayerConfig.SetupEquipment(character);
            return character;
        }

        private static ItemInstanceID Worn(Entity character, EquipmentSlot slot)
        {
            // The buffer has an entry for each slot, indexed by the slot's enum value; an empty
            // slot reads as ItemInstanceID.EmptyID.
            return EconomyGame.Entities.GetBuffer<EquipmentBufferData>(character)[(int)slot].ItemInstanceID;
        }
    }
}
