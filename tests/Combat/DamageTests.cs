/*
 * Checks the game's damage rules on targets built in code: each test makes its target through the
 * Combat or Creature helpers, deals damage through a dealer's TryDealTo (or through a damage
 * source's events), and reads the outcome from health, shield, the returned Result and the events
 * caught on the EventBus. xUnit makes a new instance for each test, so TestGame.Start runs before
 * every test and Combat.Clear after it. Many tests also require the test log to stay empty, or at
 * least free of exceptions.
 */
using System;
using System.Collections.Generic;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using DamageStats = Game.Combat.Scripts.Weapons_New.DamageStats;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Executors;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Damages;
using Game.Combat.Scripts.Weapons_New.StatusEffects;
using Game.Combat.Scripts.Weapons_New.StatusEffects.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.Combat
{
    public class DamageTests : IDisposable
    {
        public DamageTests() => TestGame.Start();

        public void Dispose() => Combat.Clear();

        [Fact]
        public void AHitTakesTheShieldFirstThenHealth()
        {
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 10, shield: 5);
            bool shieldBroken = false;
            enemy.ShieldBrokenEvent += () => shieldBroken = true;
            var dealt = new List<float>();
            EventBus.AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, args => dealt.Add(args.DamageToHealth));

            // A 12-point hit on 5 shield and 10 health: the shield takes 5 and the remaining 7 go
            // to health, leaving 3. The DEAL_DAMAGE event reports only the 7 that reached health,
            // not the full 12.
            BaseDamageDealer.Result result = Combat.Dealer(Combat.Fixed(12)).TryDealTo(enemy, new Combat.Source(), Vector3.zero);

            Assert.Equal(BaseDamageDealer.Result.SUCCESS, result);
            Assert.Equal(0, enemy.Shield);
            Assert.Equal(3, enemy.Health);
            Assert.Equal(new[] { 7f }, dealt);
            Assert.True(shieldBroken);
            // An empty log means the hit must not write any message at all.
            Assert.Equal("", TestGame.Log);
        }

        [Fact]
        public void AKillingHitReportsTheDamageBeforeTheDeathAndTheDeadTakeNoMore()
        {
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 10);
            var order = new List<string>();
            // RECEIVE_DAMAGE listener and DeathEvent write to the same list, so the list records
            // which of the two fires first.
            EventBus.AddListener<BaseDamageEventArgs>(DamageEvent.RECEIVE_DAMAGE_EVENT, args => order.Add("damage"));
            enemy.DeathEvent += () => order.Add("death");
            SimpleDamageDealer dealer = Combat.Dealer(Combat.Fixed(25));

            // 25 damage against 10 health is a killing hit. The damage event must come before the
            // death event.
            dealer.TryDealTo(enemy, new Combat.Source(), Vector3.zero);

            Assert.Equal(new[] { "damage", "death" }, order);
            // Once the target is dead, the dealer refuses with FAILURE_IS_DEAD. Direct Damage and
            // Heal calls return 0 and leave health at 0. The unchanged count of two shows that
            // none of these calls raised another event.
            Assert.Equal(BaseDamageDealer.Result.FAILURE_IS_DEAD, dealer.TryDealTo(enemy, new Combat.Source(), Vector3.zero));
            Assert.Equal(0, enemy.Damage(5));
            Assert.Equal(0, enemy.Heal(5));
            Assert.Equal(0, enemy.Health);
            Assert.Equal(2, order.Count);
        }

        [Fact]
        public void HealingStopsAtFullHealthAndIsOnlyReportedWhenItHealed()
        {
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 10);
            // Health drops from 10 to 6, so there is room for 4 points of healing.
            enemy.Damage(4);
            var healed = new List<float>();
            EventBus.AddListener<BaseHealEventArgs>(HealEvent.HEAL_EVENT, args => healed.Add(args.Healing));

            // Heal returns the amount actually restored: a 20-point heal on 6 of 10 health gives 4
            // and stops at full. The second heal returns 0 and raises no HEAL_EVENT, so the
            // listener sees only 4.
            Assert.Equal(4, enemy.Heal(20));
            Assert.Equal(0, enemy.Heal(20));

            Assert.Equal(10, enemy.Health);
            Assert.Equal(new[] { 4f }, healed);
        }

        [Fact]
        public void AnInvulnerableTargetIgnoresHits()
        {
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 10, shield: 5);
            // The receiving affect makes the dealer return FAILURE_DAMAGE_IGNORED. Shield and
            // health both stay as they were, together 15.
            enemy.AttachReceivingAffect(new InvulnerableDamageAffect());

            BaseDamageDealer.Result result = Combat.Dealer(Combat.Fixed(12)).TryDealTo(enemy, new Combat.Source(), Vector3.zero);

            Assert.Equal(BaseDamageDealer.Result.FAILURE_DAMAGE_IGNORED, result);
            Assert.Equal(15, enemy.Health + enemy.Shield);
        }

        [Fact]
        public void ASourceOnlyHitsTheTargetsOfItsMask()
        {
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 10);

            // The source's TargetMask of 2 excludes this enemy, so the dealer rejects it before
            // any damage and its health stays at 10.
            BaseDamageDealer.Result result = Combat.Dealer(Combat.Fixed(5)).TryDealTo(enemy, new Combat.Source { TargetMask = 2 }, Vector3.zero);

            Assert.Equal(BaseDamageDealer.Result.FAILURE_TARGET_MASK, result);
            Assert.Equal(10, enemy.Health);
        }

        [Theory]
        [InlineData(WeaponType.PISTOL, true, 20f)]
        [InlineData(WeaponType.RIFLE, true, 10f)]
        [InlineData(WeaponType.PISTOL, false, 10f)]
        public void ACriticalNeedsTheWeaponTypesChanceAndADamageThatCanCrit(WeaponType weapon, bool canCrit, float expected)
        {
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 100);
            // With a pistol crit chance of 1 every pistol hit may crit. The rows show that a
            // multiplier of 1 doubles a 10-point hit to 20.
            var stats = new DamageStats().ApplyDefault();
            stats.PistolsCritChance = 1;
            stats.CritHitDmgMultiplier = 1;
            SimpleDamageDealer dealer = Combat.Dealer(Combat.Fixed(10, critical: canCrit));
            // The handler carries both the stats and the weapon type, and the dealer uses it for
            // every hit. A RIFLE row gets no crit from the default stats, and a damage config made
            // with critical false never crits, so both expect plain 10.
            dealer.DamageHandler = new DamageHandler().ApplyDamageStats(stats).ApplyWeaponType(weapon);
            bool critical = false;
            EventBus.AddListener<BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, args => critical = args.Critical);

            dealer.TryDealTo(enemy, new Combat.Source(), Vector3.zero);

            Assert.Equal(100 - expected, enemy.Health);
            // The event's Critical flag must be set exactly when the hit did more than its base
            // 10.
            Assert.Equal(expected > 10, critical);
        }

        [Theory]
        [InlineData(StatusEffectType.NONE, 1)]
        [InlineData(StatusEffectType.STUN, 0)]
        public void ARepeatedStunRestartsTheOneOnTheTargetUnlessTheTargetIgnoresStuns(StatusEffectType ignored, int stuns)
        {
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 100);
            // NONE ignores nothing. STUN makes the target drop every stun it is dealt.
            enemy.IgnoredStatusEffects = ignored;
            var stun = ScriptableObject.CreateInstance<DisallowStatusEffectConfig>();
            TestGame.Set(stun, "m_statusEffectType", StatusEffectType.STUN);
            TestGame.Set(stun, "m_status", ActionType.STUN);
            TestGame.Set(stun, "m_duration", 2f);
            // TestGame.Set returns the object it was given, so the stun config is set up and
            // wrapped in a damage config in one expression.
            var damage = TestGame.Set(ScriptableObject.CreateInstance<DisallowStatusEffectDamageConfig>(), "m_effectConfig", stun);
            SimpleDamageDealer dealer = Combat.Dealer(damage);

            // Two identical 2-second stuns: the second restarts the first instead of adding
            // another, so at most one entry remains. If stuns are ignored, neither entry nor flag
            // appears.
            dealer.TryDealTo(enemy, new Combat.Source(), Vector3.zero);
            dealer.TryDealTo(enemy, new Combat.Source(), Vector3.zero);

            Assert.Equal(stuns, enemy.DisallowStatusEffects.Collection.Count);
            Assert.Equal(stuns == 1, enemy.StatusEffectTypeProvider.HasFlag(StatusEffectType.STUN));
        }

        /// <summary>
        /// An attractor whose reports deal damage, as its executor's do, hits a target in its radius
        /// that takes no pull once while the target stays there.
        /// </summary>
        [Fact]
        public void AnAttractorHitsATargetItCannotPullOnce()
        {
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 100);
            var attractor = Combat.Made(new GameObject("Attractor")).AddComponent<AttractorModel>();
            attractor.TargetMask = 1;
            // A mask of ~0 covers every layer, so the attractor reports any collider in its
            // radius. TargetMask 1 limits what it reports.
            attractor.Init(TestGame.Set(ScriptableObject.CreateInstance<AttractorConfig>(), "m_mask", (LayerMask)~0));
            SimpleDamageDealer dealer = Combat.Dealer(Combat.Fixed(10));
            // Forwards each collision the attractor reports to the dealer, as the attractor's
            // executor does.
            attractor.CollisionEvent += (source, collider, point) => dealer.TryDealTo(collider, source, point);

            // Over five frames the target stays inside the radius, yet health must fall by only
            // one 10-point hit.
            TestGame.RunFrames(5);

            Assert.Equal(90, enemy.Health);
            Assert.Equal("", TestGame.Log);
        }

        [Fact]
        public void AHyperCubeArtifactSavesOnlyItsOwnerWhenTwoShareItsConfig()
        {
            var config = ScriptableObject.CreateInstance<HyperCubeArtifactPassiveSkillConfig>();
            TestGame.Set(config, "m_affect", new HyperCubeArtifactDamageAffect());
            var dealer = TestGame.Set(ScriptableObject.CreateInstance<SimpleDamageDealerConfig>(), "m_damageConfigs", new BaseDamageConfig[] { Combat.Fixed(10) });
            // Unity never deserializes a config built in code, so the hook that normally runs
            // after loading is called by hand once the damage configs are set.
            dealer.OnAfterDeserialize();
            TestGame.Set(config, "m_damageDealerConfig", dealer);
            Creature first = Creature.Spawn(), second = Creature.Spawn();
            // Both creatures get a skill created from the same config, so they start from the same
            // affect instance set on it.
            foreach (Creature owner in new[] { first, second })
            {
                BaseSkill skill = config.Create();
                skill.Owner = new MapNullable<BaseCharacterLogic>(owner);
                skill.Init();
                skill.Execute();
            }
            float health = second.Damageable.Health;

            // Damage equal to the first creature's full health would kill it. Its artifact must
            // save it.
            Combat.Dealer(Combat.Fixed(first.Damageable.Health)).TryDealTo(first.Damageable, new Combat.Source(), Vector3.zero);
            // The pooled dealer for this config is passed to Combat.Made, the same helper that
            // receives the other objects the test creates.
            Combat.Made(ComponentPool<BaseDamageDealer, BaseDamageDealerPool>.Get(dealer).gameObject);

            Assert.False(first.Damageable.IsDead);
            // The saving affect is used up on its owner only. The second creature keeps its own
            // affect and its health.
            Assert.Empty(first.Damageable.FinalDamageAffects);
            Assert.Single(second.Damageable.FinalDamageAffects);
            Assert.Equal(health, second.Damageable.Health);
            Assert.Equal("", TestGame.Log);
        }

        [Fact]
        public void OverwhelmDamagesItsOwnersStunAfterAnotherStatusEffect()
        {
            var config = ScriptableObject.CreateInstance<OverwhelmPassiveSkillConfig>();
            // A 10-second cooldown keeps the skill in cooldown after it fires, which the final
            // assertion relies on.
            TestGame.Set(config, "m_cooldown", 10f);
            var dealer = TestGame.Set(ScriptableObject.CreateInstance<SimpleDamageDealerConfig>(), "m_damageConfigs", new BaseDamageConfig[] { Combat.Fixed(10) });
            dealer.OnAfterDeserialize();
            TestGame.Set(config, "m_damageDealerConfig", dealer);
            BaseSkill skill = config.Create();
            skill.Owner = new MapNullable<BaseCharacterLogic>(Creature.Spawn());
            skill.TargetMask = 1;
            skill.Init();
            EnemyDamageable enemy = Combat.Damageable<EnemyDamageable>(health: 100);
            // Builds a 2-second disallow dealer for the given action. Only STUN is tagged as a
            // STUN status effect; any other action gets NONE.
            SimpleDamageDealer Disallow(ActionType status)
            {
                var effect = ScriptableObject.CreateInstance<DisallowStatusEffectConfig>();
                TestGame.Set(effect, "m_statusEffectType", status == ActionType.STUN ? StatusEffectType.STUN : StatusEffectType.NONE);
                TestGame.Set(effect, "m_status", status);
                TestGame.Set(effect, "m_duration", 2f);
                return Combat.Dealer(TestGame.Set(ScriptableObject.CreateInstance<DisallowStatusEffectDamageConfig>(), "m_effectConfig", effect));
            }

            // Both hits carry the skill's owner as their source owner. First a roll block, then a
            // stun on the same enemy.
            Disallow(ActionType.ROLL).TryDealTo(enemy, new Combat.Source { Owner = skill.Owner }, Vector3.zero);
            Disallow(ActionType.STUN).TryDealTo(enemy, new Combat.Source { Owner = skill.Owner }, Vector3.zero);

            // Only Overwhelm's 10-point dealer damages here, because the disallow hits deal none.
            // It fired once, bringing health from 100 to 90.
            Assert.Equal(90, enemy.Health);
            Assert.True(skill.IsCooldown);
            Assert.Equal("", TestGame.Log);
        }

        [Fact]
        public void AParticleWeaponsShotsAreAnnouncedWithItsWeaponType()
        {
            var model = Combat.Made(new GameObject("Flame")).AddComponent<ParticleModel>();
            TestGame.Set(model, "m_particleEmitter", model.gameObject.AddComponent<ParticleEmitter>());
            var config = TestGame.Set(ScriptableObject.CreateInstance<ParticleBulletConfig>(), "m_model", model);
            var dealer = TestGame.Set(ScriptableObject.CreateInstance<SimpleDamageDealerConfig>(), "m_damageConfigs", new BaseDamageConfig[] { Combat.Fixed(10) });
            dealer.OnAfterDeserialize();
            IDamageSourceExecutor executor = config.CreateExecutor();
            executor.DealerConfig = dealer;
            executor.Transform = model.transform;
            // The created event takes its WeaponType from this handler, so HEAVY must come out of
            // it.
            executor.GetDamageHandler = () => new DamageHandler().ApplyWeaponType(WeaponType.HEAVY);
            var created = new List<WeaponType>();
            EventBus.AddListener<DamageSourceCreatedEventArgs>(DamageSourceEvent.CREATED_EVENT, args => created.Add(args.WeaponType));

            // Init announces the damage source once. Destroy follows to release it, and the list
            // must still hold a single HEAVY.
            executor.Init();
            executor.Destroy();

            Assert.Equal(new[] { WeaponType.HEAVY }, created);
            Assert.Equal("", TestGame.Log);
        }

        [Fact]
        public void AKilledCreatureIsAnnouncedWithItsIdAndConfig()
        {
            UniqueId id = UniqueId.CreateNew();
            // Passing an id makes Spawn give the creature a reference id on both its entity and
            // its GameObject.
            Creature creature = Creature.Spawn(id);
            var deaths = new List<AICharacterDeathData>();
            EventBus.AddListener<AICharacterDeathData>(CreatureEvents.DEATH, deaths.Add);

            // Damage equal to the creature's current health kills it in one hit.
            Combat.Dealer(Combat.Fixed(creature.Damageable.Health)).TryDealTo(creature.Damageable, new Combat.Source(), Vector3.zero);

            Assert.True(creature.Damageable.IsDead);
            AICharacterDeathData death = Assert.Single(deaths);
            // The death data must carry the id given at spawn and the very config the creature was
            // made with.
            Assert.Equal(id, death.ID);
            Assert.Same(creature.Config, death.CharacterConfig);
            Assert.DoesNotContain("Exception", TestGame.Log);
        }
    }
}
