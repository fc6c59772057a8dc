using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.Building;
using Oblelin.Game.Visitor;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using Engine.GeneralECS.Runtime.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Building.Interactions;
using Oblelin.Game.Visitor.UI;
using Oblelin.Tests.Framework;
using Oblelin.Tests.BaseBuilding;
using Oblelin.Tests.SaveLoad;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.Story;
using Game.General.Scripts.Player;
using Game.Visitor.Scripts;
using Xunit;

namespace Oblelin.Tests.Npcs
{
    public class VisitorShipTests
    {
        private static Entity[] Ships(bool landed)
        {
            var query = NpcWorld.EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = landed ? new ComponentType[] { typeof(SpaceshipTagComponent), typeof(HasLandingPadComponent) } : new ComponentType[] { typeof(SpaceshipTagComponent) },
                None = landed ? new ComponentType[0] : new ComponentType[] { typeof(HasLandingPadComponent) }
            });
            using NativeArray<Entity> ships = query.ToEntityArray(Allocator.Temp);
            return ships.ToArray();
        }

        internal static Entity[] Passengers(Entity ship) =>
            NpcWorld.EntityManager.GetBuffer<PassengerComponent>(ship).AsNativeArray().ToArray().Select(p => p.Passenger).ToArray();

        /// <summary>
        /// A new game's base camp where the player built the landing pad from the build menu's
        /// operation category; the pad is returned.
        /// </summary>
        internal static Entity LandingPad()
        {
            Economy.Earn.Planks(2);
            return BuildMenu.Build(1, 4, 3f, 5f);
        }

        /// <summary>
        /// The day ends and its visitors' ship waits above the base (beside the merchant's on his
        /// days); the player picks it in the pad's console and lands it; the ship is returned.
        /// </summary>
        internal static Entity LandTheDaysShip(Entity pad)
        {
            Entity ship = LandTheDaysShip(pad, out var console, out var window);
            BuildMenu.Close(console, window);
            return ship;
        }

        /// <summary>
        /// As above, the console's window left open: its close ends after as many frames as its
        /// hide's report takes to come back from the thread pool, and the ship lands and its
        /// visitors step out meanwhile.
        /// </summary>
        internal static Entity LandTheDaysShip(Entity pad, out LandingPadInteractionExecutor console, out LandingPadWindowUI window)
        {
            BuildMenu.NextDay();
            Entity ship = Assert.Single(Ships(false), s => !ECS.Has<MerchantShipComponent>(s));
            Assert.All(Passengers(ship), v => Assert.True(ECS.Has<VisitorInSpaceshipComponent>(v)));
            console = BuildMenu.Interact<LandingPadInteractionExecutor>(pad);
            window = Hud.Window<LandingPadWindowUI>();
            var waiting = (ListView)TestGame.Get(TestGame.Get(window, "m_shipListView"), "m_pendingShipListView");
            Assert.Equal(Ships(false).Length, waiting.Count);
            ((OblelinButton)TestGame.Get(Enumerable.Range(0, waiting.Count).Select(i => (LandingPadShipListElement)waiting[i]).Single(s => s.ShipData.ShipEntity == ship), "m_button")).OnClick.Invoke();
            ((OblelinButton)TestGame.Get(TestGame.Get(window, "m_landShipInfoListView"), "m_acceptButton")).OnClick.Invoke();
            return ship;
        }

        /// <summary>
        /// The day's ship waits above the pad the player built beside a dormitory in the shop's
        /// aura; the player picks it in the pad's console and lands it: the ship comes down on the
        /// pad, its visitors step out as base camp characters beside it, housed in the dormitory;
        /// their bodies stand where they stepped out, walk to the dormitory, to the shop and back
        /// to the ship; at the end of its stay the ship takes them away and frees the pad.
        /// </summary>
        [Fact]
        public void TheDaysShipLandsOnThePadFromItsConsoleItsVisitorsWalkToTheirDormitoryTheShopInItsAuraAndBackAndLeaveWithItWhenTheStayEnds()
        {
            using var game = new PlayedGame();
            Entity pad = LandingPad();
            Entity dormitory = BuildMenu.Build(1, 8, 7f, 5f);
            Economy.Earn.Planks(1);
            Entity kiosk = BuildMenu.Build(1, 5, 11f, 5f);
            var left = new List<Entity>();
            EventBus.AddListener<(Entity, EntityCommandBuffer)>(VisitorEvents.LEAVE, e => left.Add(e.Item1));
            Entity ship = LandTheDaysShip(pad, out var console, out var window);
            Entity[] visitors = Passengers(ship);
            Assert.Equal(2, visitors.Length);
            Assert.Equal(new[] { ship }, Ships(true));
            Assert.Equal(0, LandingPadManager.Instance.EmptyLandingPadNum);
            PlayedGame.RunUntil(() => visitors.All(v => ECS.HasObject<UnityInstanceComponent>(v)));
            TestGame.RunFrames();
            Assert.All(visitors, v => Assert.True(ECS.Has<VisitorTagComponent>(v) && !ECS.Has<VisitorInSpaceshipComponent>(v)));
            Assert.All(visitors, v => Assert.Equal(dormitory, ECS.Get<LivingComponent>(v).LivingAt));
            Vector3 padPosition = ECS.GetObject<UnityInstanceComponent>(pad).Instance.transform.position;
            Vector3 home = ECS.GetObject<UnityInstanceComponent>(dormitory).Instance.transform.position;
            Vector3 shop = ECS.GetObject<UnityInstanceComponent>(kiosk).Instance.transform.position;
            Assert.Equal(padPosition, ECS.GetObject<UnityInstanceComponent>(ship).Instance.transform.position);
            Assert.All(visitors, v => Assert.Equal(2f, Vector3.Distance(padPosition, ECS.Get<Translation>(v).Value), 3));
            Transform[] bodies = visitors.Select(v => ECS.GetObject<UnityInstanceComponent>(v).Instance.transform).ToArray();
            Assert.All(visitors, v => Assert.True(Vector3.Distance(ECS.Get<Translation>(v).Value, ECS.GetObject<UnityInstanceComponent>(v).Instance.transform.position) < 0.1f));
            float[] away = bodies.Select(b => Vector3.Distance(b.position, home)).ToArray();
            TestGame.RunFrames(10);
            Assert.All(bodies.Select((b, i) => away[i] - Vector3.Distance(b.position, home)), closer => Assert.InRange(closer, 0.4f, 0.7f));
            BuildMenu.Close(console, window);
            bool[] housed = new bool[2], shopped = new bool[2], back = new bool[2];
            PlayedGame.RunUntil(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    housed[i] |= Vector3.Distance(bodies[i].position, home) < 0.5f;
                    shopped[i] |= housed[i] && Vector3.Distance(bodies[i].position, shop) < 0.5f;
                    back[i] |= shopped[i] && Vector3.Distance(bodies[i].position, padPosition) < 0.5f;
                }
                return back.All(b => b);
            });
            Assert.Equal(new[] { true, true }, back);

            BuildMenu.NextDay();
            Assert.True(ship.Exists());
            BuildMenu.NextDay();
            Assert.Equal(visitors, left);
            Assert.False(ship.Exists());
            Assert.All(visitors, v => Assert.False(v.Exists()));
            Assert.All(bodies, b => Assert.True(b == null));
            Assert.Equal(1, LandingPadManager.Instance.EmptyLandingPadNum);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// A visitor of the day's ship, landed on the pad, rolls any of the four visitor
        /// personalities.
        /// </summary>
        [Fact]
        public void ALandedVisitorsRandomPersonalityIsAnyOfTheFour()
        {
            using var game = new PlayedGame();
            Entity visitor = Passengers(LandTheDaysShip(LandingPad()))[0];
            PlayedGame.RunUntil(() => ECS.HasObject<UnityInstanceComponent>(visitor));
            var body = ECS.GetObject<UnityInstanceComponent>(visitor).Instance.GetComponent<VisitorLogic>();

            UnityEngine.Random.InitState(7);
            var rolled = Enumerable.Range(0, 100).Select(_ => VisitorPersonalityHelper.GetRandomPersonality(body)).Distinct().OrderBy(p => p);

            Assert.Equal(new[] { StoryNPC.VisitorA, StoryNPC.VisitorB, StoryNPC.VisitorC, StoryNPC.VisitorD }, rolled);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The player walks up to the pad's console, inside the pad, and back out of the pad: the
        /// console stays interactable outside the building, as the pad's console is.
        /// </summary>
        [Fact]
        public void ThePadsConsoleStaysInteractableAfterThePlayerLeavesThePad()
        {
            using var game = new PlayedGame();
            Entity pad = LandingPad();
            var exited = new List<BuildingController>();
            EventBus.AddListener<BuildingController>(BuildingEvents.ON_PLAYER_EXIT_BUILDING, exited.Add);
            var interactable = ECS.GetDynamicBuffer<BuildingAddOnSlotBufferComponent>(pad).AsNativeArray().ToArray()
                .Select(slot => ECS.GetObject<UnityInstanceComponent>(slot.AddOnEntity).Instance.GetComponentInChildren<LandingPadInteractionExecutor>())
                .First(console => console != null).GetComponent<Oblelin.Game.Interactions.InteractableObject>();
            Transform player = GameData.Instance.Player.transform;
            Vector3 start = player.position;

            Economy.InteractionTests.WalkUpTo(interactable);
            Economy.InteractionTests.Walk(player.GetComponent<CharacterController>(), (start - player.position).normalized, Vector3.Distance(start, player.position));

            Assert.Single(exited, b => b.Entity == pad);
            Assert.True(interactable.IsInteractable);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void ShipNobodyLandedLeavesWithItsPassengersNextDay()
        {
            using var world = new NpcWorld();
            NpcWorld.NextDay();
            Entity ship = Ships(false)[0];
            Entity[] visitors = Passengers(ship);

            NpcWorld.NextDay();

            Assert.False(ship.Exists());
            Assert.All(visitors, v => Assert.False(v.Exists()));
            Assert.DoesNotContain(ship, Ships(false));
        }

        [Fact]
        public void DailyShipCountIsOneDrawFromTheRange()
        {
            using var world = new NpcWorld();
            var config = SingletonScriptableObject<SpaceshipGeneratorConfig>.Instance;
            object generateNum = TestGame.Get(config, "m_generateNum");
            object passengerNum = TestGame.Get(config, "m_passengerNum");
            TestGame.Set(config, "m_generateNum", new SerializedRangeInt { Min = 0, Max = 2 });
            TestGame.Set(config, "m_passengerNum", new SerializedRangeInt { Min = 0, Max = 0 });
            try
            {
                UnityEngine.Random.InitState(22);
                var counts = new int[3];
                for (int i = 0; i < 900; i++)
                {
                    int before = Ships(false).Length;
                    SpaceshipGenerator.GenerateDailyShips(ECS.CreateEntityCommandBuffer());
                    counts[Ships(false).Length - before]++;
                }
                // Each count a third of the time; drawing again at each loop test gives 2 only 2/9 of it.
                Assert.All(counts, c => Assert.InRange(c, 250, 350));
            }
            finally
            {
                TestGame.Set(config, "m_generateNum", generateNum);
                TestGame.Set(config, "m_passengerNum", passengerNum);
            }
        }

        [Fact]
        public void VisitorsOfTheLoadingZoneAreMovedToABuildingEntranceBeforeItsEntitiesSpawn()
        {
            using var world = new NpcWorld();
            var zone = TestGame.Set(ScriptableObject.CreateInstance<Zone>(), "m_id", ConfigId.CreateNew());
            EntityManager em = NpcWorld.EntityManager;
            Entity visitor = em.CreateEntity(typeof(VisitorTagComponent), typeof(Translation));
            em.AddSharedComponentData(visitor, new ZoneComponent { Zone = zone.Id });
            Entity elsewhere = em.CreateEntity(typeof(VisitorTagComponent), typeof(Translation));
            em.AddSharedComponentData(elsewhere, new ZoneComponent { Zone = ConfigId.CreateNew() });

            TestGame.Await(new SpawnEntityZoneSystem().OnLoad(zone, new ZoneLoadingParameters()));
            Assert.Contains("Could not teleport visitors to entry tiles", TestGame.Log);

            em.AddComponentData(em.CreateEntity(), new EntryTilesComponent { EntryRect = new RectInt(4, 6, 2, 2) });
            TestGame.Await(new SpawnEntityZoneSystem().OnLoad(zone, new ZoneLoadingParameters()));

            Assert.Equal(new float3(5, 0, 7), em.GetComponentData<Translation>(visitor).Value);
            Assert.Equal(float3.zero, em.GetComponentData<Translation>(elsewhere).Value);
        }
    }
}
