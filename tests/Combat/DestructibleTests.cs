using System.Collections.Generic;
using Fracturing;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Fracturing;
using Oblelin.Game.Input;
using Oblelin.Tests.SaveLoad;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class DestructibleTests
    {
        /// <summary>
        /// The crate of the shipped mission's scene, in the line of fire from the player's landing
        /// past the wave's spawn point: the attack key held, the pistol's shots (through the wave's
        /// creature first) break it into its two pieces.
        /// </summary>
        [Fact]
        public void ThePlayersShotsBreakTheMissionsCrate()
        {
            using var game = new PlayedGame();
            FightTests.Mission(out _);
            var crate = Object.FindObjectOfType<DAssetFamily>();
            Transform whole = crate.GetComponentInChildren<DCollider>().transform;
            var destroyed = new List<UniqueId>();
            EventBus.AddListener<UniqueId>(DestructibleEvents.DESTRUCTIBLE_DESTROYED, destroyed.Add);

            FightTests.FireAt(() => whole, () => crate.Exploded);

            Assert.Equal(new[] { crate.DestructibleId }, destroyed);
            Assert.True(whole == null);
            Assert.Equal(2, crate.GetComponentsInChildren<DRigidBody>().Length);
            PlayedGame.AssertCleanLog();
        }
    }
}
