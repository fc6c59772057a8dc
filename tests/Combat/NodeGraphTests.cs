using System;
using System.Collections.Generic;
using System.Linq;
using Engine.NGraph.Runtime;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Oblelin.Game.Input;
using Oblelin.Tests.SaveLoad;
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
        /// In the mission of a new game, the roll key with a move key held rolls the player: the roll
        /// spends one of the two charges the piloting settings give and ends with its animation (the
        /// player's controller plays it and, leaving it, clears the roll); the player's roll graph
        /// gives the charge back, and the next roll takes one again.
        /// </summary>
        [Fact]
        public void TheRollKeySpendsAChargeThatComesBackAfterTheRollWhichEndsByItself()
        {
            using var game = new PlayedGame();
            PlayerCharacterLogic player = FightTests.Mission(out _);
            RollLogic roll = player.RollLogic;
            Assert.Equal(2, roll.Charges);
            var events = new List<string>();
            EventBus.AddListener(RollEvents.START, () => events.Add("start"));
            EventBus.AddListener(RollEvents.END, () => events.Add("end"));
            roll.ChargesIncreased += charges => events.Add("charge " + charges);

            InputManager.General.Move.SetValue(Vector2.right);
            TripTests.Press(InputManager.General.Roll);
            TestGame.RunFrames(10);
            Assert.True(roll.IsRolling);
            Assert.Equal(1, roll.Charges);
            PlayedGame.RunUntil(() => !roll.IsRolling);
            TestGame.RunFrames(90);

            // The recharge graph reports the count again the frame after the roll spent one.
            Assert.Equal(new[] { "start", "charge 1", "end", "charge 2" }, events);
            Assert.Equal(2, roll.Charges);
            TripTests.Press(InputManager.General.Roll);
            TestGame.RunFrames(10);
            InputManager.General.Move.SetValue(Vector2.zero);
            Assert.True(roll.IsRolling);
            Assert.Equal(1, roll.Charges);
            PlayedGame.AssertCleanLog();
            FightTests.LeaveMission();
        }

        /// <summary>
        /// The shipped guardian spawned from its entity config as the spawn system spawns it: its AI
        /// graph (the shipped one) begun at its Start, run each frame once the combat manager enables
        /// the enemies again (as after a cinematic). A creature's hit makes the creature its target
        /// (physics queries find nothing here, so its own search does not); the graph picks its skill
        /// and casts it, and when the skill is over starts again from its entry.
        /// </summary>
        [Fact]
        public void TheGuardiansGraphTargetsItsAttackerAndCastsItsShootCombo()
        {
            var combat = Combat.Made(new GameObject("Combat")).AddComponent<CombatManager>();
            Creature shooter = Creature.Spawn();
            var config = ObjectDatabase.Instance.GetObject<AICharacterEntityConfig>(ConfigId.Create(2402, 0));
            Entity entity = config.CreateEntity(AICharacterClass.Beach);
            ECS.Add(entity, new Translation { Value = new Vector3(0, 0, 8) });
            ECS.Add(entity, new Rotation { Value = Quaternion.identity });
            GameObject go = Combat.Made(TestGame.Await(config.Prefab.InstantiateAsync(Vector3.zero, Quaternion.identity).Task));
            var guardian = go.GetComponent<GuardianAnomalyLogic>();
            guardian.Init(ECS.EntityManager, entity);
            TestGame.RunFrames();
            var skills = (GuardianAISkillAgent)TestGame.Get(guardian, "m_skillAgent");
            var movement = (CircularRingGoalAIMovementAgent)TestGame.Get(guardian, "m_movementAgent");

            combat.RenableEnemies();
            Combat.Dealer(Combat.Fixed(5)).TryDealTo(guardian.Damageable, new Combat.Source { Owner = new MapNullable<BaseCharacterLogic>(shooter), TargetMask = 2 }, Vector3.zero);
            TestGame.RunFrames();

            Assert.Same(shooter.transform, TestGame.Get(movement, "m_goalReferenceTransform"));
            Assert.Equal(AISkillState.Running, skills.GetSkillState(GuardianSkillEnum.ShootCombo));
            // Its animator plays the shots (their clips' events fire them), then the charged shot.
            var played = new List<int>();
            for (int frame = 0; frame < 110; frame++)
            {
                TestGame.RunFrames();
                int state = guardian.Animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
                if (played.Count == 0 || played[played.Count - 1] != state)
                {
                    played.Add(state);
                }
            }
            Assert.Equal(new[] { "Idle", "Shoot", "Idle", "Shoot", "Idle", "ChargedShoot", "Idle" }.Select(Animator.StringToHash), played);
            Assert.Equal(AISkillState.Completed, skills.GetSkillState(GuardianSkillEnum.ShootCombo));
            // Its cooldown over, the graph casts it again.
            TestGame.RunFrames(90);
            Assert.Equal(AISkillState.Running, skills.GetSkillState(GuardianSkillEnum.ShootCombo));
            Assert.DoesNotContain("Exception:", TestGame.Log);
        }
    }
}
