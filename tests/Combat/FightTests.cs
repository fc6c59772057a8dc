using System.Linq;
using Engine.OperationGraph.Operations.Interfaces;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using Game.General.Scripts.Player;
using Game.Character.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using Oblelin.Game.WorldMap;
using Oblelin.Tests.Framework;
using Oblelin.Tests.SaveLoad;
using UnityEngine;
using Xunit;
using MissionPoIConfig = Game.Combat.Missions.MissionPoIConfig;

namespace Oblelin.Tests.Combat
{
    /// <summary>
    /// The player's fight in the shipped mission of a new game, through the player's own keys.
    /// </summary>
    public class FightTests
    {
        /// <summary>
        /// A new game equips the player's default weapon; in the mission the attack key fires it:
        /// a bullet flies from it and its magazine holds one less.
        /// </summary>
        [Fact]
        public void ANewGamesDefaultWeaponShootsAtTheAttackKey()
        {
            using var game = new PlayedGame();
            PlayerCharacterLogic player = Mission(out _);
            PlayedGame.RunUntil(() => player.WeaponLogic.ActiveWeapon is PistolWeapon);
            var pistol = (ICapacity)player.WeaponLogic.ActiveWeapon;
            int capacity = pistol.Capacity;

            InputManager.Combat.PrimaryAttack.SetValue(1f);
            TestGame.RunFrames();
            InputManager.Combat.PrimaryAttack.SetValue(0f);

            Assert.NotEmpty(Object.FindObjectsOfType<BulletV2Model>());
            Assert.Equal(capacity - 1, pistol.Capacity);
            PlayedGame.AssertCleanLog();
        }

        /// <summary>
        /// The attack key held, the pistol's shots fly at the creature of the mission's wave, in
        /// front of the player's landing, until it dies; the kill gives the pistol's mastery its
        /// worth and the creature drops its loot.
        /// </summary>
        [Fact]
        public void TheAttackKeysShotsKillTheMissionsCreatureForThePistolsMasteryAndItsLoot()
        {
            using var game = new PlayedGame();
            PlayerCharacterLogic player = Mission(out _);
            PlayedGame.RunUntil(() => CombatManager.Instance.Characters.Count > 0 && player.WeaponLogic.ActiveWeapon is PistolWeapon);
            BaseDamageable enemy = Assert.Single(CombatManager.Instance.Characters).Damageable;
            LootLogic[] lying = Object.FindObjectsOfType<LootLogic>();

            InputManager.Combat.PrimaryAttack.SetValue(1f);
            PlayedGame.RunUntil(() => enemy.IsDead);
            InputManager.Combat.PrimaryAttack.SetValue(0f);

            Assert.True(enemy.IsDead);
            // The creature's level data makes a level 1 creature worth MasteryA * 1^MasteryB = 100.
            Assert.Equal(100, ECS.GetObject<WeaponMastery>(GameData.Instance.PlayerEntity).GetPoints(WeaponType.PISTOL));
            // It drops its loot table's two wood.
            TestGame.RunFrames(30);
            LootLogic loot = Assert.Single(Object.FindObjectsOfType<LootLogic>().Except(lying));
            Assert.Equal(new ItemQuantity(Wood, 2), TestGame.Get(loot, "m_itemQuantity"));
            PlayedGame.AssertCleanLog();
        }

        private static ItemConfig Wood => ObjectDatabase.Instance.GetObject<ItemConfig>(new ConfigId { m_high = 1701015406, m_low = 1 });

        /// <summary>
        /// The shipped mission of the world map's mission point, loaded as its start does, over the
        /// HUD; the player's character in it.
        /// </summary>
        internal static PlayerCharacterLogic Mission(out MissionConfig mission)
        {
            FrameworkScope.Pump(UIManager.Instance.SetScreen<MainHUD>());
            WorldMapConfig map = GameConfiguration.Instance.WorldMap;
            WorldMapData.Instance.UnlockContinent(map.Continents[0]);
            WorldMapData.Instance.UnlockZone(map.Continents[0].Zones[0]);
            Assert.True(WorldMapData.Instance.TryGetPOI(point => point.Config is MissionPoIConfig, out PointOfInterestData poi));
            mission = ((MissionPoIConfig)poi.Config).Mission;
            PlayedGame.Finish(ZoneManager.Instance.LoadZone(mission.Zone, new ZoneLoadingParameters(new MissionZoneParameter { Config = mission, PoI = poi })));
            return GameData.Instance.Player.GetComponent<PlayerCharacterLogic>();
        }
    }
}
