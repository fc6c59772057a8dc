using System;
using System.Collections.Generic;
using Engine.NGraph.Runtime;
using Game.General.Scripts.Player;
using Oblelin.Engine.Events;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class NodeGraphTests : IDisposable
    {
        public NodeGraphTests()
        {
            TestGame.Start();
        }

        public void Dispose()
        {
            Combat.Clear();
        }

        /// <summary>
        /// The player's roll parts linked as the player character's Awake links them, its roll graph
        /// the shipped one; the player loop runs the graph's two entries (roll, recharge) each frame.
        /// </summary>
        [Fact]
        public void ARollSpendsAChargeEndsWithItsAnimationAndTheChargeComesBack()
        {
            GameObject go = Combat.Made(new GameObject("Player"));
            go.SetActive(false);
            var animation = go.AddComponent<PlayerAnimationLogic>();
            animation.Animator = go.AddComponent<Animator>();
            var movement = go.AddComponent<PlayerMovementLogic>();
            movement.AnimationLogic = animation;
            var roll = go.AddComponent<RollLogic>();
            roll.AnimationLogic = animation;
            roll.MovementLogic = movement;
            TestGame.Set(roll, "m_graphConfig", TestGame.Await(Addressables.LoadAssetAsync<NGraphConfig>("Player/RollGraph").Task));
            roll.MaxCharges = 2;
            roll.RechargeTime = 1;
            roll.MaxChargeTime = 2;
            roll.SetCharges(2);
            go.SetActive(true);
            var events = new List<string>();
            EventBus.AddListener(RollEvents.START, () => events.Add("start"));
            EventBus.AddListener(RollEvents.END, () => events.Add("end"));
            roll.ChargesIncreased += charges => events.Add("charge " + charges);
            TestGame.RunFrames();

            roll.Roll(go.AddComponent<PlayerInputLogic>(), Vector3.right);
            TestGame.RunFrames(10);
            Assert.True(roll.IsRolling && animation.IsRolling);
            Assert.Equal(1, roll.Charges);

            // The roll animation ends.
            animation.Animator.SetBool(AnimationParams.IS_ROLL_TRIGGER, false);
            TestGame.RunFrames(60);

            Assert.False(roll.IsRolling);
            // The recharge graph reports the count again the frame after the roll spent one.
            Assert.Equal(new[] { "start", "charge 1", "end", "charge 2" }, events);
            Assert.Equal(2, roll.Charges);
        }
    }
}
