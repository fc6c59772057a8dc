/*
 * Tests the world map's point pools through ZoneData, using a zone config built in code whose
 * single pool puts one point into one position. One test generates and visits points twenty times
 * under a fixed random seed, then checks how the picks split and what cooldown is left after the
 * next day. The other saves a zone with a visited point, loads the save into a fresh ZoneData and
 * checks that the next day clears it. Each test runs between TestGame.Start with Combat.World and
 * Combat.Clear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Game.WorldMap;
using UnityEngine;
using Xunit;
using Range = Oblelin.Game.WorldMap.Range;

namespace Oblelin.Tests.Combat
{
    public class WorldMapTests : IDisposable
    {
        public WorldMapTests()
        {
            TestGame.Start();
            Combat.World();
        }

        public void Dispose() => Combat.Clear();

        [Fact]
        public void APoolPicksItsPointsByWeightAndAfterAVisitWaitsACooldownFromItsWholeRange()
        {
            ScenePoI first = Point(), second = Point();
            ZoneConfig zone = Zone(first, second);
            // A fixed seed makes the twenty draws repeat from run to run, so the range checks
            // below don't fail at random.
            UnityEngine.Random.InitState(3);
            var picked = new List<PointOfInterestConfig>();
            var cooldowns = new List<int>();

            for (int i = 0; i < 20; i++)
            {
                // A new ZoneData each round starts with no cooldown, so each round's pick is
                // independent of the previous ones.
                var data = new ZoneData(zone);
                data.GeneratePoIAll();
                PointOfInterestData point = Assert.Single(data.Points);
                picked.Add(point.Config);
                point.IsVisited = true;
                data.OnNextDay();
                Assert.Empty(data.Points);
                // The zone has exactly one pool, so index 0 is the cooldown that the visit just
                // started.
                cooldowns.Add(data.Save().PoIPoolDatas[0].Cooldown);
            }

            // Equal weights share the picks; the cooldown (counted down once that day) spans 2..6.
            Assert.InRange(picked.Count(p => p == second), 5, 15);
            Assert.All(cooldowns, c => Assert.InRange(c, 1, 5));
            // More than two distinct values shows that the cooldown is drawn across the range
            // rather than fixed at one bound.
            Assert.True(cooldowns.Distinct().Count() > 2);
            Assert.Equal("", TestGame.Log);
        }

        /// <summary>
        /// A point the player went to stays visited in the save, so the day after a load clears it.
        /// </summary>
        [Fact]
        public void AVisitedPointIsStillVisitedAfterALoad()
        {
            ScenePoI point = Point();
            // Only this test loads from a save, so only here is the point added to the database's
            // storage. Re-running Awake and OnEnable makes the database take it in.
            var storage = ((UnityObjectsStorage)TestGame.Get(ObjectDatabase.Instance, "m_storage")).Objects;
            storage.Add(point);
            ScriptRunner.AwakeAndEnable(ObjectDatabase.Instance);
            try
            {
                ZoneConfig zone = Zone(point);
                var played = new ZoneData(zone);
                played.GeneratePoIAll();
                Assert.Single(played.Points).IsVisited = true;

                var loaded = new ZoneData(zone);
                loaded.Load(played.Save());
                loaded.OnNextDay();

                Assert.Empty(loaded.Points);
            }
            finally
            {
                storage.Remove(point);
                // Re-running after the removal restores the database for the tests that follow.
                ScriptRunner.AwakeAndEnable(ObjectDatabase.Instance);
            }
        }

        private static ZoneConfig Zone(params PointOfInterestConfig[] pool)
        {
            var zone = ScriptableObject.CreateInstance<ZoneConfig>();
            TestGame.Set(zone, "m_lockedTypes", (PointOfInterestTypeMask)0);
            TestGame.Set(zone, "m_pointsOfInterest", new List<PointOfInterestConfig>());
            // The only position accepts BasePoint, the pool's type, so at most one point can be on
            // the map at a time.
            TestGame.Set(zone, "m_availablePositions", new List<AvailablePoIPosition> { new AvailablePoIPosition { POIMask = PointOfInterestTypeMask.BasePoint } });
            TestGame.Set(zone, "m_poiPoolConfigs", new[]
            {
                new PoIPoolConfig
                {
                    Count = new Range { Min = 1, Max = 1 },
                    POIType = PointOfInterestTypeMask.BasePoint,
                    Cooldown = new Range { Min = 2, Max = 6 },
                    Pool = pool,
                },
            });
            return zone;
        }

        private static ScenePoI Point()
        {
            var point = ScriptableObject.CreateInstance<ScenePoI>();
            TestGame.Set(point, "m_id", ConfigId.CreateNew());
            // A weight of 1 for every point gives equal odds between the points of a pool.
            return TestGame.Set(point, "m_generationWeight", 1);
        }
    }
}
