/*
 * Tests happiness on NPCs in a fresh world. One test queues a scaled change on a generated visitor
 * and checks that it is applied once and drained from the buffer. The other ends a day for two
 * employees, one housed and one not, and checks each one's happiness step and the broadcast count
 * of employees at maximum happiness.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.Database;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Energy;
using Oblelin.Game.Happiness;
using Unity.Entities;
using Xunit;

namespace Oblelin.Tests.Npcs
{
    public class HappinessTests
    {
        [Fact]
        public void QueuedHappinessChangesAreAddedOnce()
        {
            using var world = new NpcWorld();
            Entity visitor = VisitorGenerator.GenerateVisitor();
            int happiness = ECS.Get<HappinessComponent>(visitor).Value;

            ECS.GetDynamicBuffer<HappinessChangeData>(visitor).Add(new HappinessChangeData { Value = 5, Modifier = 1.5f });
            // Two frames let a second pass run, so a change left in the buffer would be added
            // twice.
            TestGame.RunFrames(2);

            // 5 scaled by 1.5 is 7.5, and the test expects 7 to be added.
            Assert.Equal(happiness + 7, ECS.Get<HappinessComponent>(visitor).Value);
            Assert.Equal(0, ECS.GetDynamicBuffer<HappinessChangeData>(visitor).Length);
        }

        [Fact]
        public void EachDayEmployeesStepTowardTheirTargetAndTheMaxHappyOnesAreCounted()
        {
            using var world = new NpcWorld();
            EntityManager em = NpcWorld.EntityManager;
            Entity homeless = NpcWorld.Employee();
            Entity housed = NpcWorld.Employee();
            Entity house = em.CreateEntity(typeof(ChildEntityGroup));
            em.AddComponentData(house, new DefaultQualityComponent { Value = 200 });
            em.AddComponentData(house, new EnergySupplyRateComponent { Value = 1 });
            em.AddSharedComponentData(house, new ZoneComponent { Zone = ConfigId.Empty });
            // Only this employee gets a home, a building with quality and energy whose room is a
            // new entity.
            em.AddComponentData(housed, new LivingComponent { LivingAt = house, LivingAtRoom = em.CreateEntity(typeof(QualityComponent)) });
            foreach (Entity employee in new[] { homeless, housed })
            {
                em.SetComponentData(employee, new VisitorRarityComponent { Value = VisitorRarityType.RARITY_1 });
                em.SetComponentData(employee, new HappinessComponent { Value = 100 });
            }
            // Starts at -1 so the count check fails if the event never fires.
            int maxHappy = -1;
            EventBus.AddListener<int>(HappinessEvents.ON_MAX_HAPPY_EMPLOYEES_UPDATED, n => maxHappy = n);

            NpcWorld.NextDay();

            // Max 100, target 0 without home, job or food: a quarter of the max lost a day.
            Assert.Equal(75, ECS.Get<HappinessComponent>(homeless).Value);
            // The housed employee keeps 100, so the broadcast counts it as the only max-happy one.
            Assert.Equal(100, ECS.Get<HappinessComponent>(housed).Value);
            Assert.Equal(1, maxHappy);
        }
    }
}
