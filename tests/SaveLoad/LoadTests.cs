using System.IO;
using System.IO.Compression;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Serialization;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Phase;
using Oblelin.Game.Research;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Story;
using Oblelin.Game.UI;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using System.Linq;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.Npcs;
using Oblelin.Game.PurchaseOrder;
using Oblelin.Game.Visitor;
using Oblelin.Game.Visitor.Needs;
using Oblelin.Game.Building.Interactions;
using Oblelin.Tests.Framework;
using Game.CrewExpedition;
using Oblelin.Game.Character;
using Oblelin.Game.UI.CrewExpedition;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.SaveLoad
{
    public class LoadTests
    {
        /// <summary>
        /// Saves the game, then changes it, as a player plays on after a save.
        /// </summary>
        private static OblelinSavefile SaveThenPlayOn(bool isBeforeNextDay = false)
        {
            MoneyHelper.TryAddMoney(123);
            PlayedGame.Finish(SaveManager.Instance.Save(isBeforeNextDay));
            PlayedGame.AssertCleanLog();
            MoneyHelper.TryAddMoney(77);
            EventBus.Dispatch(StoryEvents.SET_STORY_EVENT, StoryEvent.Default);
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            return SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0];
        }

        /// <summary>
        /// The building whose object stands at the place (a loaded building is a new entity).
        /// </summary>
        private static Entity At(Vector3 place) => ECS.CreateReadOnlyQuery<BuildingComponent>().ToEntityArray(Allocator.Temp).ToArray()
            .Single(b => ECS.GetObject<UnityInstanceComponent>(b).Instance.transform.position == place);

        private static T[] Records<T>() where T : struct, IBufferElementData =>
            ECS.GetDynamicBuffer<T>(ECS.EntityManager.CreateEntityQuery(typeof(T)).GetSingletonEntity()).AsNativeArray().ToArray();

        private static void AssertTheSavedGame()
        {
            Assert.Equal(PlayedGame.BaseCamp, ZoneManager.Instance.CurrentZone);
            Assert.Equal(GameState.Normal, GameStateManager.Instance.CurrentGameState);
            Assert.Equal(123UL, MoneyHelper.CurrentMoney);
            Assert.Equal(StoryEvent.Mission_0_CrashLanding_Completed, StoryManager.Instance.CurrentStoryEvent);
            Assert.Equal(PlayedGame.PLAYER_NAME, ECS.GetObject<EntityNameComponent>(GameData.Instance.PlayerEntity).Name);
            Assert.True(GameData.Instance.TryGetPlayer(out GameObject player) && player.activeInHierarchy);
        }

        /// <summary>
        /// The title menu's Continue lists the save slots; the filled slot's click loads its save.
        /// </summary>
        [Fact]
        public void LoadingASaveRestoresTheGameInItsZone()
        {
            using var game = new PlayedGame();
            SaveThenPlayOn();
            var loaded = PlayedGame.Heard(("loaded", SaveLoadEvents.AFTER_LOAD));
            TestGame.Click(FrameworkScope.Pump(UIManager.Instance.SetScreen<TitleMenuUI>()), "ContinueButton");
            CharacterSlotUI[] slots = null;
            PlayedGame.RunUntil(() => (slots = UIManager.Instance.CurrentScreen?.GetComponentsInChildren<CharacterSlotUI>()) is { Length: > 0 });

            Assert.Equal(SaveManager.Instance.MaxSlotCount, slots.Length);
            Assert.False(slots[0].IsEmptySlot);
            Assert.True(slots[1].IsEmptySlot);
            ((OblelinButton)TestGame.Get(slots[0], "m_loadButton")).OnClick.Invoke();
            PlayedGame.RunUntil(() => loaded.Count > 0 && !ZoneManager.Instance.IsLoading && UIManager.Instance.CurrentScreen is MainHUD);

            Assert.Single(loaded);
            AssertTheSavedGame();
            Assert.IsType<MainHUD>(UIManager.Instance.CurrentScreen);
            Assert.Null(SaveManager.Instance.CurrentSavefile);
            HudTests.PauseWithTheCancelKey();
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void AnOldSaveIsReadThroughTheGamesMigrations()
        {
            using var game = new PlayedGame();
            OblelinSavefile file = SaveThenPlayOn();
            // Before the entries of their own, saves held the game data under "Game"/"data", and
            // their meta had neither a layout version nor a format version.
            using (ZipArchive zip = ZipFile.Open(file.Fullpath, ZipArchiveMode.Update))
            {
                Rewrite(zip, "meta", meta => meta.Replace("\"$version\": 256,", "").Replace("\"Version\": 5", "\"Version\": 0"));
                Rewrite(zip, "save", save => "{ \"Game\": { \"data\": " + save + " } }");
            }
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            file = SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0];

            PlayedGame.Finish(SaveManager.Instance.Load(file));

            Assert.Equal(0, file.Meta.Version);
            AssertTheSavedGame();
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void ASaveMadeBeforeTheNextDayStartsThatDayOnceTheZoneIsLoaded()
        {
            using var game = new PlayedGame();
            OblelinSavefile file = SaveThenPlayOn(isBeforeNextDay: true);
            var heard = PlayedGame.Heard(("next day", PhaseEvents.AFTER_NEXT_DAY));
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, _ => heard.Add("zone"));

            PlayedGame.Finish(SaveManager.Instance.Load(file));
            TestGame.RunFrames(2);

            Assert.True(file.Meta.IsBeforeNextDay);
            Assert.Equal(new[] { "zone", "next day" }, heard);
            Assert.Equal(1, ECS.GetExistingSystem<DaySystem>().CurrentDay);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A lab's started research, loaded, keeps its lab (the reference remapped to the loaded
        /// lab, whose queue holds it) and its started and queued state.
        /// </summary>
        [Fact]
        public void ALabsStartedResearchKeepsItsLabAndStateThroughASave()
        {
            using var game = new PlayedGame();
            Entity lab = ECS.EntityManager.CreateEntity(typeof(BuildingActiveComponent), typeof(QualityComponent), typeof(SaveEntityComponent));
            ECS.EntityManager.AddComponentData(lab, new ScienceLabComponent { DefaultResearch = 5, DefaultQueueSize = 2 });
            TestGame.RunFrames(2);
            var basics = ObjectDatabase.Instance.GetObject<ResearchConfig>(new ConfigId { m_high = 15, m_low = 1 });
            ResearchHelper.StartResearch(lab, basics);

            PlayedGame.Finish(SaveManager.Instance.Load(SaveThenPlayOn()));

            Entity research = basics.FindResearchEntity();
            lab = ECS.Get<ResearchFacilityComponent>(research).Value;
            Assert.Equal(5, ECS.Get<ScienceLabComponent>(lab).DefaultResearch);
            Assert.Equal(research, lab.GetQueue()[0].Value);
            Assert.True(ResearchHelper.CheckIfStarted(research) && ResearchHelper.CheckIfQueued(research));
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A workshop placed in the base camp as the placement state places it, and spawned as its
        /// finished construction spawns it, comes back from a save with its config, its tiles and
        /// entry taken and its object spawned again.
        /// </summary>
        [Fact]
        public void APlacedBuildingComesBackFromASaveWithItsTilesEntryAndObject()
        {
            using var game = new PlayedGame();
            ECS.Add<SpawnComponent>(PlacementTests.Place(new float3(5, 0, 5), quaternion.identity));
            TestGame.RunFrames(3);

            PlayedGame.Finish(SaveManager.Instance.Load(SaveThenPlayOn()));
            TestGame.RunFrames(2);

            using NativeArray<Entity> buildings = ECS.CreateReadOnlyQuery<BuildingComponent>().ToEntityArray(Allocator.Temp);
            Entity building = Assert.Single(buildings);
            Assert.Equal(new ConfigId { m_high = 12, m_low = 1 }, ECS.GetConfig<BuildingConfig>(building).Id);
            Assert.Equal(new RectInt(4, 3, 2, 4), ECS.Get<OccupiedTilesComponent>(building).OccupiedTiles);
            Assert.Equal(new RectInt(4, 1, 2, 2), ECS.Get<EntryTilesComponent>(building).EntryRect);
            Entity zone = ECS.CreateReadOnlyQuery<MapSettingsComponent>().GetSingletonEntity();
            Assert.Equal(building, ECS.GetDynamicBuffer<MapEntityData>(zone)[3 * BaseWorld.MAP_SIZE + 4].Value);
            Assert.NotNull(ECS.GetObject<UnityInstanceComponent>(building).Instance);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// Every building of the build menu, built by the player, and the day's ship landed from the
        /// pad's console, its two visitors housed in the dormitory with their orders, saved while the
        /// visitors step out, come back from the save: each building where it stood with its config,
        /// its object and its add-ons' objects; the ship on its pad (which can't be deleted or moved
        /// under it) with its object, its visitors its passengers, in their dormitory rooms, with
        /// their objects and their orders. Then one of them is hired in the office's window and the
        /// other's order, the one the purchase orders' console lists, is filled; a second save brings
        /// back the employee in the dormitory's staff room, needing a job, and the visitor's order
        /// filled. At the end of the stay, two days' ends later, the ship leaves with the visitor and
        /// frees the pad; the employee stays. The saves, the loads and the days log nothing.
        /// </summary>
        [Fact]
        public void TheBuildMenusBuildingsComeBackFromASaveWithTheirAddOnsAndTheLandedShipsVisitorsHousedAndHired()
        {
            using var game = new PlayedGame();
            Economy.Earn.Planks(21);
            // Operation's pad first, then its other buildings, energy, production, decoration, commerce.
            var menu = new (int category, int building, float x, float z)[]
            {
                (1, 4, 2f, 3f), (1, 8, 5f, 3f), (1, 1, 8f, 3f), (1, 2, 11f, 3f), (1, 3, 14f, 3f),
                (1, 5, 2f, 7f), (1, 6, 5f, 7f), (1, 7, 8f, 7f), (1, 9, 11f, 7f), (2, 1, 14f, 7f),
                (2, 2, 2f, 11f), (3, 1, 14f, 14f), (3, 2, 5f, 11f), (3, 3, 8f, 11f), (3, 4, 11f, 11f),
                (3, 5, 2f, 15f), (3, 6, 5f, 15f), (4, 1, 8f, 15f), (5, 1, 11f, 15f)
            };
            Entity[] built = menu.Select(b => BuildMenu.Build(b.category, b.building, b.x, b.z)).ToArray();
            Entity ship = VisitorShipTests.LandTheDaysShip(built[0]);
            Entity[] visitors = VisitorShipTests.Passengers(ship);
            PlayedGame.RunUntil(() => visitors.All(v => ECS.Has<LivingComponent>(v) && ECS.Has<PurchaseOrderComponent>(v)));
            Assert.All(visitors, v => Assert.Equal(built[1], ECS.Get<LivingComponent>(v).LivingAt));
            int[] orders = visitors.Select(v => ECS.Get<PurchaseOrderComponent>(v).PurchaseOrderID).ToArray();
            Vector3[] places = built.Select(b => ECS.GetObject<UnityInstanceComponent>(b).Instance.transform.position).ToArray();
            ConfigId[] kinds = built.Select(b => ECS.GetConfig<BuildingConfig>(b).Id).ToArray();

            PlayedGame.Finish(SaveManager.Instance.Load(SaveThenPlayOn()));
            TestGame.RunFrames(3);

            using NativeArray<Entity> buildings = ECS.CreateReadOnlyQuery<BuildingComponent>().ToEntityArray(Allocator.Temp);
            Assert.Equal(menu.Length, buildings.Length);
            foreach (Entity building in buildings)
            {
                Assert.NotNull(ECS.GetObject<UnityInstanceComponent>(building).Instance);
                foreach (var slot in ECS.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>(building).AsNativeArray().ToArray())
                {
                    Assert.NotNull(ECS.GetObject<UnityInstanceComponent>(slot.AddOnEntity).Instance);
                }
            }
            Assert.Equal(kinds, places.Select(p => ECS.GetConfig<BuildingConfig>(At(p)).Id));
            Entity pad = At(places[0]), dormitory = At(places[1]);
            ship = ECS.Get<SpaceshipLandedComponent>(pad).Spaceship;
            Assert.Equal(pad, ECS.Get<HasLandingPadComponent>(ship).LandingPad);
            Assert.Equal(places[0], ECS.GetObject<UnityInstanceComponent>(ship).Instance.transform.position);
            Assert.Equal(0, LandingPadManager.Instance.EmptyLandingPadNum);
            Assert.True(ECS.Has<UndestructibleTagComponent>(pad) && ECS.Has<UnRelocatableTagComponent>(pad));
            visitors = VisitorShipTests.Passengers(ship);
            Assert.All(visitors, v => Assert.True(ECS.Has<VisitorTagComponent>(v) && ECS.Get<HasSpaceshipComponent>(v).Ship == ship));
            Assert.All(visitors, v => Assert.Equal(dormitory, ECS.Get<LivingComponent>(v).LivingAt));
            Assert.All(visitors, v => Assert.Equal(v, ECS.Get<TenantComponent>(ECS.Get<LivingComponent>(v).LivingAtRoom).Tenant));
            PlayedGame.RunUntil(() => visitors.All(v => ECS.HasObject<UnityInstanceComponent>(v)));
            Assert.All(visitors, v => Assert.NotNull(ECS.GetObject<UnityInstanceComponent>(v).Instance));
            Assert.Equal(orders, visitors.Select(v => ECS.Get<PurchaseOrderComponent>(v).PurchaseOrderID));

            // The fee earned at the depot, on top of the money the save kept.
            Economy.Earn.Money(MoneyHelper.CurrentMoney + (ulong)ECS.Get<VisitorRecruitmentFeeComponent>(visitors[1]).RecruitmentFee);
            var console = BuildMenu.Interact<OpenHiringUIInteractionExecutor>(At(places[7]));
            EmployeeHiringWindowUI window = Hud.Window<EmployeeHiringWindowUI>();
            Assert.Equal(visitors[1], HiringTests.Hire(window, v => v == visitors[1]));
            BuildMenu.Close(console, window);
            var orderConsole = BuildMenu.Interact<OpenPurchaseOrderUIExecutor>(At(places[15]));
            PurchaseOrderMainUI orderWindow = Hud.Window<PurchaseOrderMainUI>();
            var orderList = (ListView)TestGame.Get(orderWindow, "m_orderList");
            Assert.Equal(1, orderList.Count);
            TestGame.Click(orderList[0], "ConfirmButton");
            BuildMenu.Close(orderConsole, orderWindow);
            PlayedGame.Finish(SaveManager.Instance.Load(SaveThenPlayOn()));
            TestGame.RunFrames(3);

            pad = At(places[0]);
            ship = ECS.Get<SpaceshipLandedComponent>(pad).Spaceship;
            Entity visitor = Assert.Single(VisitorShipTests.Passengers(ship));
            Assert.True(ECS.Has<PurchaseOrderCompletionComponent>(visitor));
            Entity employee = ECS.CreateReadOnlyQuery<EmployeeTagComponent>().GetSingletonEntity();
            Assert.True(ECS.Has<JobNeedComponent>(employee) && !ECS.Has<VisitorTagComponent>(employee));
            Assert.Equal(At(places[1]), ECS.Get<LivingComponent>(employee).LivingAt);
            Assert.True(ECS.Has<EmployeeOnlyComponent>(ECS.Get<LivingComponent>(employee).LivingAtRoom));
            BuildMenu.NextDay();
            BuildMenu.NextDay();
            Assert.False(ship.Exists() || visitor.Exists());
            Assert.Equal(1, LandingPadManager.Instance.EmptyLandingPadNum);
            Assert.False(ECS.Has<UndestructibleTagComponent>(pad) || ECS.Has<UnRelocatableTagComponent>(pad));
            Assert.Equal(At(places[1]), ECS.Get<LivingComponent>(employee).LivingAt);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The day's ship lands, its visitors housed in the dormitory in the shop's aura; at the end
        /// of its stay they leave with it on the night of their last rent and of their last buy from
        /// the shelf, where the player put a wood at the shop's console. The night's records, saved the day after, come back naming the dormitory and
        /// the shop and their sums but no visitor; nothing is logged.
        /// </summary>
        [Fact]
        public void TheNightsRecordsOfTheVisitorsWhoLeftWithTheirShipComeBackFromASaveWithoutThem()
        {
            using var game = new PlayedGame();
            (Entity kiosk, Entity[] visitors) = Economy.MoneyTests.VisitorsHousedInTheAuraOf(1, 5, Activity.Shopping);
            BuildMenu.NextDay();
            Economy.MoneyTests.Stock(kiosk);
            BuildMenu.NextDay();
            Assert.All(visitors, v => Assert.False(v.Exists()));
            Assert.Equal(visitors, Records<EndOfDayVisitorHousingData>().Select(r => r.Visitor));

            PlayedGame.Finish(SaveManager.Instance.Load(SaveThenPlayOn()));
            TestGame.RunFrames(3);

            EndOfDayVisitorHousingData[] rent = Records<EndOfDayVisitorHousingData>();
            Assert.Equal(2, rent.Length);
            Assert.All(rent, r => Assert.True(r.Visitor == Entity.Null && ECS.Has<HousingComponent>(r.House)));
            EndOfDayPurchaseResult sale = Assert.Single(Records<EndOfDayPurchaseResult>());
            Assert.True(sale.Visitor == Entity.Null && ECS.Has<StoreBuildingComponent>(sale.Building));
            Assert.Equal(12, sale.SellingPrice);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A crew hired from the landed ships and sent from the expedition window on the two days'
        /// survey is saved a day into it and comes back from the save on duty; a day later the
        /// window opens on its result, whose next button collects the money and the item and takes
        /// the crew off duty.
        /// </summary>
        [Fact]
        public void ACrewExpeditionUnderWayComesBackFromASaveAndReturnsWithItsRewards()
        {
            using var game = new PlayedGame();
            Entity pad = VisitorShipTests.LandingPad();
            Entity office = HiringTests.Office();
            Economy.Earn.Planks(1);
            Entity building = BuildMenu.Build(1, 9, 7f, 5f);
            Vector3 place = ECS.GetObject<UnityInstanceComponent>(building).Instance.transform.position;
            Entity[] crew = CrewExpeditionTests.HireStaff(pad, office, CharacterAttribute.Security, CharacterAttribute.Science);
            var console = BuildMenu.Interact<OpenExpeditionUIInteractionExecutor>(building);
            CrewExpeditionWindowUI window = Hud.Window<CrewExpeditionWindowUI>();
            var detail = (CrewExpeditionDetailUI)TestGame.Get(window, "m_missioDetailUI");
            TestGame.Click(((ListView)TestGame.Get(detail, "m_crewMemberList"))[0], "Button");
            CrewExpeditionTests.Pick(detail, crew[1]);
            CrewExpeditionTests.Pick(detail, crew[0]);
            TestGame.Click(window, "MissioDetailUI/StartMissionButton");
            BuildMenu.Close(console, window);
            BuildMenu.NextDay();

            PlayedGame.Finish(SaveManager.Instance.Load(SaveThenPlayOn()));
            TestGame.RunFrames(3);

            CrewExpeditionMissionDataPack mission = Assert.Single(CrewExpeditionMissionHelper.GetOnGoingMissions());
            Assert.Equal(1, mission.DaysLeft);
            crew = ECS.GetDynamicBuffer<CrewExpeditionEmployeeBufferElement>(mission.ExpeditionEntity).AsNativeArray().ToArray().Select(e => e.Employee).ToArray();
            Assert.Equal(2, crew.Length);
            Assert.All(crew, e => Assert.True(ECS.Has<EmployeeTagComponent>(e) && ECS.Has<CrewExpeditionMissionOnDutyComponent>(e)));
            BuildMenu.NextDay();
            ulong money = MoneyHelper.CurrentMoney;
            int items = InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(i => i.Config is EquipmentItemConfig);
            console = BuildMenu.Interact<OpenExpeditionUIInteractionExecutor>(At(place));
            window = Hud.Window<CrewExpeditionWindowUI>();
            TestGame.Click(window, "MissionResultUI/NextButton");
            BuildMenu.Close(console, window);

            Assert.Empty(CrewExpeditionMissionHelper.GetFinishedMissions());
            Assert.Equal(money + 100, MoneyHelper.CurrentMoney);
            Assert.Equal(items + 1, InventorySystem.Instance.GetStorage(StorageType.Warehouse).GetQuantity(i => i.Config is EquipmentItemConfig));
            Assert.All(crew, e => Assert.False(ECS.Has<CrewExpeditionMissionOnDutyComponent>(e)));
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void AMissingSaveFileFailsTheLoadWithoutAfterLoad()
        {
            using var game = new PlayedGame();
            var loaded = PlayedGame.Heard(("loaded", SaveLoadEvents.AFTER_LOAD));
            var missing = new OblelinSavefile(Path.Combine(SaveSystemPaths.GetFolderPath(), "missing.zip"));

            Assert.Throws<FileNotFoundException>(() => PlayedGame.Finish(SaveManager.Instance.Load(missing)));

            Assert.Empty(loaded);
            Assert.Null(SaveManager.Instance.CurrentSavefile);
        }

        [Fact]
        public void AFileInTheSaveFolderThatIsNoSaveIsLoggedAndLeftOut()
        {
            TestGame.Start();
            TestGame.RunFrames();
            string corrupt = Path.Combine(SaveSystemPaths.GetFolderPath(), "corrupt.zip");
            Directory.CreateDirectory(SaveSystemPaths.GetFolderPath());
            File.WriteAllText(corrupt, "not a zip");

            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            File.Delete(corrupt);

            Assert.Contains($"Failed to read save file '{corrupt}'", TestGame.Log);
            Assert.DoesNotContain(SaveManager.Instance.FileManager.SaveSlots.Values, slot => slot.Savefiles.Exists(f => f.Fullpath == corrupt));
        }

        private static void Rewrite(ZipArchive zip, string name, System.Func<string, string> change)
        {
            ZipArchiveEntry entry = zip.GetEntry(name);
            string text;
            using (var reader = new StreamReader(entry.Open()))
            {
                text = reader.ReadToEnd();
            }
            entry.Delete();
            using var writer = new StreamWriter(zip.CreateEntry(name).Open());
            writer.Write(change(text));
        }
    }
}
