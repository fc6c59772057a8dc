using System;
using System.Collections.Generic;
using System.Linq;
using Game.Character.Scripts.Level;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Mastery;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Skills.SkillTree;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using Game.Outposts.Scripts.Visitors.VisitorGenerator;
using General.DataStructures;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Game.Character;
using Oblelin.Game.Character.UI;
using Oblelin.Tests.SaveLoad;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class LevelTests : IDisposable
    {
        private readonly PlayedGame m_game = new PlayedGame(newGame: false);

        /// <summary>
        /// A new game's player, as the title menu's new game makes it in the start zone.
        /// </summary>
        public LevelTests() => PlayedGame.NewGame();

        private static Entity Player => GameData.Instance.PlayerEntity;

        public void Dispose()
        {
            Combat.Clear();
            m_game.Dispose();
        }

        [Fact]
        public void MasteryPointsRaiseTheMasteryLevelsAndThenTheCharacterLevel()
        {
            Entity player = Player;
            var masteryLevels = new List<int>();
            EventBus.AddListener<(Entity, NonCombatMasteryType, int)>(MasteryEvents.NONCOMBAT_MASTERY_LEVEL_UP, e => masteryLevels.Add(e.Item3));
            int levelChanges = 0;
            EventBus.AddListener<Entity>(CharacterEvents.LEVEL_CHANGED, _ => levelChanges++);

            // The shipped curve asks 100 * level^2 points of a mastery, and 2 mastery levels of a
            // character level.
            MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED.Broadcast((player, NonCombatMasteryType.Research, 50f), player);
            Assert.Empty(masteryLevels);
            MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED.Broadcast((player, NonCombatMasteryType.Research, 950f), player);

            Assert.Equal(3, ECS.GetObject<NonCombatMastery>(player).GetLevel(NonCombatMasteryType.Research));
            Assert.Equal(new[] { 1, 2, 3 }, masteryLevels);
            BaseLevelData level = ECS.GetObject<BaseLevelData>(player);
            Assert.Equal((2, 3f, 1f), (level.Level, level.AttributePoints, level.SkillPoints));
            Assert.Equal(1, levelChanges);
            Assert.True(ECS.Get<UpdateStatsComponent>(player).LevelUp);
        }

        [Fact]
        public void AKillSharesTheTargetsExperienceByTheDamageEachWeaponTypeDealt()
        {
            var shooter = GameData.Instance.Player.GetComponent<PlayerCharacterLogic>();
            Creature target = Creature.Spawn(medical: 4);
            TestGame.Set(target.LevelData, "m_masteryA", 100f);
            var pistol = new Combat.Source { Owner = new MapNullable<BaseCharacterLogic>(shooter) };
            var rifle = new Combat.Source { Owner = pistol.Owner };
            EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs { DamageSource = pistol, WeaponType = WeaponType.PISTOL });
            EventBus.Dispatch(DamageSourceEvent.CREATED_EVENT, new DamageSourceCreatedEventArgs { DamageSource = rifle, WeaponType = WeaponType.RIFLE });

            Combat.Dealer(Combat.Fixed(75)).TryDealTo(target.Damageable, pistol, Vector3.zero);
            Combat.Dealer(Combat.Fixed(225)).TryDealTo(target.Damageable, rifle, Vector3.zero);

            // A quarter of the 300 health by pistol, of a level 1 target worth MasteryA * 1^MasteryB = 100.
            WeaponMastery mastery = ECS.GetObject<WeaponMastery>(Player);
            Assert.Equal((25f, 75f), (mastery.GetPoints(WeaponType.PISTOL), mastery.GetPoints(WeaponType.RIFLE)));
        }

        /// <summary>
        /// The player's shipped skill tree: its child node (the orderly drone) is learned only after
        /// its root (the minigun drone, free), each once, the child for its skill point; a learned
        /// passive skill joins the player's passive skills.
        /// </summary>
        [Fact]
        public void ASkillIsLearnedAfterItsParentAndForItsCostInSkillPoints()
        {
            Entity player = Player;
            SkillTreeNodeConfig root = GameConfiguration.Instance.PlayerConfig.PlayerConfig.SkillTreeConfig.RootNodes[0];
            SkillTreeNodeConfig child = root.ChildSkillNodeConfigs.First();
            ECS.GetObject<BaseLevelData>(player).SkillPoints = 3;

            Assert.False(SkillTreeHandler.TryLearn(player, child));
            Assert.True(SkillTreeHandler.TryLearn(player, root));
            Assert.False(SkillTreeHandler.TryLearn(player, root));
            Assert.True(SkillTreeHandler.TryLearn(player, child));

            Assert.Equal(2, ECS.GetObject<BaseLevelData>(player).SkillPoints);
            Assert.Equal(new[] { root.SkillConfig.Id, child.SkillConfig.Id }, ECS.GetDynamicBuffer<PassiveSkillBufferData>(player).AsNativeArray().Select(skill => skill.ConfigID));
        }

        /// <summary>
        /// Staged attribute points are taken back by a negative change, down to none staged: 3
        /// staged and a change of -5 take back 3.
        /// </summary>
        [Fact]
        public void ANegativeChangeTakesBackTheStagedAttributePoints()
        {
            var handle = new AttributeModificationHandle(5);
            for (int i = 0; i < 3; i++)
            {
                handle.AddPoint(CharacterAttribute.Security);
            }

            handle.ChangePoint(CharacterAttribute.Security, -5);

            Assert.Equal((0, 5, 0), (handle.GetAttribute(CharacterAttribute.Security), handle.AvailablePoints, handle.TotalAdded));
        }
    }
}
