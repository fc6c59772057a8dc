/*
 * Runs a guardian's five attacks: plain shots, a charged shot with a ground trail, a melee slash,
 * a scythe beam wave with a trail and a damaging ground rail, and a bird strike. Each attack is
 * wired once by its Setup method, and public Issue, Enable and BirdStrike calls then trigger it.
 * The three bullet executors only run while their action flag is set, and the caller must call the
 * parameterless Update each frame for them to fire. Ground trails and rails come from pools filled
 * by the PreSetup methods and are attached through each executor's creation trigger. Disable and
 * Destroy use every executor and damage source, so all Setup methods must have run first.
 */
using Oblelin.Game.Combat;
using DG.Tweening;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Oblelin.Game.AI {
    public class GuardianAnomalyWeapon : BaseWeapon<GuardianAnomalyWeaponConfig> {
        private IDamageSourceExecutor m_shootBulletExecutor;
        /// <summary>
        /// The charged shot and the scythe wave are typed as TravelTriggerBulletExecutor because
        /// they need CreationTriggerAction; the plain shot only uses the interface.
        /// </summary>
        private TravelTriggerBulletExecutor m_chargedShootBulletExecutor;
        private SingleHitColliderDamageSource m_slashDamageSource;
        private TravelTriggerBulletExecutor m_scytheBeamWaveExecutor;
        private SingleHitColliderDamageSource m_birdStrikeDamageSource;

        /// <summary>
        /// Cached by Init and refreshed by GetDamageHandler while the owner lives.
        /// </summary>
        private DamageHandler m_damageHandler;

        /// <summary>
        /// These flags gate Update: each executor is ticked only from its Issue call until Execute
        /// reports it is over.
        /// </summary>
        private bool m_isInShootAction;
        private bool m_isInChargedShootAction;
        private bool m_isInScytheBeamWaveAction;

        /// <summary>
        /// World-space vector from the wave spawn point to the ground reference point, captured
        /// once in PreSetupScytheBeamGroundPart.
        /// </summary>
        private Vector3 m_scytheBeamGroundOffset;

        /// <summary>
        /// VFX attach points stored by the Setup methods and used whenever the matching effect
        /// plays.
        /// </summary>
        private Transform m_shootMuzzleFlashAttachPoint;
        private Transform m_chargingVFXAttachPoint;
        private Transform m_slashVFXAttachPoint;
        private Transform m_birdStrikeVFXAttachPoint;
        // 目前只有BirdStrike用Fly
        private global::Game.Combat.Scripts.Weapons_New.VFX.BaseVfx m_birdStrikingFlyingVFX;

        public GuardianAnomalyWeapon(GuardianAnomalyWeaponConfig config) : base(config) {}

        public override void Init() {
            // Init only caches the handler; no executor or damage source exists until the Setup
            // methods run.
            m_damageHandler = Owner.Value.GetDamageHandler();
        }
        public override void Enable() {}
        /// <summary>
        /// Stops every attack mid-action by clearing the flags, resetting the executors and
        /// disabling both collider sources; the flying VFX is stopped only when one is playing.
        /// </summary>
        public override void Disable() {
            m_isInShootAction = false;
            m_shootBulletExecutor.Reset();

            m_isInChargedShootAction = false;
            m_chargedShootBulletExecutor.Reset();

            DisableSlash();

            m_isInScytheBeamWaveAction = false;
            m_scytheBeamWaveExecutor.Reset();

            DisableBirdStrike();
            if (m_birdStrikingFlyingVFX != null) {
                StopBirdStrikeFlyingVFX();
            }
        }

        public override void Destroy() {
            m_shootBulletExecutor.Destroy();
            m_chargedShootBulletExecutor.Destroy();
            m_scytheBeamWaveExecutor.Destroy();
        }

        /// <summary>
        /// This does not override the base update, so the owning logic has to call it each frame.
        /// The three blocks are independent, so several attacks can be in flight at once.
        /// </summary>
        public void Update() {
            // shoot bullets
            if (m_isInShootAction) {
                m_shootBulletExecutor.Update();
                if (!m_shootBulletExecutor.Execute()) {
                    // Once executor.Execute is over, setup the f state
                    m_isInShootAction = false;
                    m_shootBulletExecutor.Reset();
                } else {
                    // if executor.Execute is still in progress, set the flag false, wait for next Animation event to trigger
                    m_shootBulletExecutor.IsAllowed = false;
                }
            }

            // charged shoot bullets
            if (m_isInChargedShootAction) {
                m_chargedShootBulletExecutor.Update();
                if (!m_chargedShootBulletExecutor.Execute()) {
                    // Once executor.Execute is over, setup the f state
                    m_isInChargedShootAction = false;
                    m_chargedShootBulletExecutor.Reset();
                } else {
                    // if executor.Execute is still in progress, set the flag false, wait for next Animation event to trigger
                    m_chargedShootBulletExecutor.IsAllowed = false;
                }
            }

            // scythe wave
            if (m_isInScytheBeamWaveAction) {
                m_scytheBeamWaveExecutor.Update();
                if (!m_scytheBeamWaveExecutor.Execute()) {
                    // Once executor.Execute is over, setup the f state
                    m_isInScytheBeamWaveAction = false;
                    m_scytheBeamWaveExecutor.Reset();
                } else {
                    // if executor.Execute is still in progress, set the flag false, wait for next Animation event to trigger
                    m_scytheBeamWaveExecutor.IsAllowed = false;
                }
            }
        }

        /// <summary>
        /// With a live owner the handler is fetched again and cached; once the owner is gone, each
        /// caller gets a copy of the last cached handler, so executors given this delegate still
        /// receive a handler.
        /// </summary>
        private DamageHandler GetDamageHandler() {
            if (!Owner.IsNull()) {
                return m_damageHandler = Owner.Value.GetDamageHandler();
            }
            return m_damageHandler.Copy();
        }

        // Shoot
        public void SetupShootBulletExecutor(Transform bulletSpawnPoint, Transform vfxTransform) {
            // Builds the plain-shot executor, which fires from bulletSpawnPoint. Masks are taken
            // from the weapon at setup, and reload checks always report false.
            m_shootBulletExecutor = Config.ShootBulletConfig.CreateExecutor();
            m_shootBulletExecutor.Owner = Owner;
            m_shootBulletExecutor.GetDamageHandler = GetDamageHandler;
            m_shootBulletExecutor.DealerConfig = Config.ShootDamageDealerConfig;
            m_shootBulletExecutor.LayerMask = LayerMask;
            m_shootBulletExecutor.TargetMask = TargetMask;
            m_shootBulletExecutor.Transform = bulletSpawnPoint;
            m_shootBulletExecutor.CheckReload = () => { return false; };

            m_shootBulletExecutor.Init();

            m_shootMuzzleFlashAttachPoint = vfxTransform;
        }
        /// <summary>
        /// Arms the shot and plays a pooled muzzle flash at the stored attach point; the next
        /// Update fires it and then disarms it.
        /// </summary>
        public void IssueShootBullet() {
            m_isInShootAction = true;
            m_shootBulletExecutor.IsAllowed = true;
            // play muzzle flash
            var source = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.VFX.BaseVfx, global::Game.Combat.Scripts.Weapons_New.BaseVfxPool>.Get(Config.ShootMuzzleFlashVFX.Value);
            var instance = source.Pop();
            instance.Play(m_shootMuzzleFlashAttachPoint);
        }

        // Charged Shoot
        public void SetupChargedShootBulletExecutor(Transform bulletSpawnPoint, Transform vfxTransform) {
            // Wired like the plain shot, but cast to TravelTriggerBulletExecutor so that each
            // bullet it creates calls ActivateChargedShootGroundPart.
            m_chargedShootBulletExecutor = Config.ChargedShootBulletConfig.CreateExecutor() as TravelTriggerBulletExecutor;
            m_chargedShootBulletExecutor.Owner = Owner;
            m_chargedShootBulletExecutor.GetDamageHandler = GetDamageHandler;
            m_chargedShootBulletExecutor.DealerConfig = Config.ChargedShootDamageDealerConfig;
            m_chargedShootBulletExecutor.LayerMask = LayerMask;
            m_chargedShootBulletExecutor.TargetMask = TargetMask;
            m_chargedShootBulletExecutor.Transform = bulletSpawnPoint;
            m_chargedShootBulletExecutor.CheckReload = () => { return false; };
            m_chargedShootBulletExecutor.CreationTriggerAction = ActivateChargedShootGroundPart;

            m_chargedShootBulletExecutor.Init();

            m_chargingVFXAttachPoint = vfxTransform;
        }
        /// <summary>
        /// Only plays the charging VFX; the shot itself waits for IssueChargedShootBullet.
        /// </summary>
        public void StartCharging() {
            // start charging VFX
            var source = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.VFX.BaseVfx, global::Game.Combat.Scripts.Weapons_New.BaseVfxPool>.Get(Config.ChargingVFX.Value);
            var instance = source.Pop();
            instance.Play(m_chargingVFXAttachPoint);
        }
        public void IssueChargedShootBullet() {
            m_isInChargedShootAction = true;
            m_chargedShootBulletExecutor.IsAllowed = true;
        }
        // 额外的SingleShot GroundPart的预处理
        public void PreSetupChargedShootGroundPart() {
            // Fills the trail pool to the bullet model's Population, so a trail can be popped for
            // each bullet as it spawns.
            var data = Config.ChargedShootBulletConfig.Data as BulletData;
            // Pools
            global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.BulletTrail, global::Game.Combat.Scripts.Weapons_New.BulletTrailPool>.Populate(
                Config.ChargedShootBulletTrailPrototype,
                data.Model.Population
                );
        }
        /// <summary>
        /// Pops a trail placed at the bullet head with zero offset and the bullet's rotation, then
        /// subscribes it to the bullet's update and destroy events so it follows the bullet and is
        /// told when the bullet expires.
        /// </summary>
        private void ActivateChargedShootGroundPart(IBulletV2Model source) {
            var trailSource = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.BulletTrail, global::Game.Combat.Scripts.Weapons_New.BulletTrailPool>.Get(Config.ChargedShootBulletTrailPrototype);
            var trailInstance = trailSource.Pop();
            trailInstance.Setup(source.HeadPosition, Vector3.zero, source.Transform.rotation);
            source.UpdateEvent += trailInstance.OnUpdate;
            source.DestroyEvent += trailInstance.OnBulletExpire;
            trailInstance.gameObject.SetActive(true);
        }

        /// <summary>
        /// Stores the given collider source and wires owner, masks and a handler taken now, then
        /// initialises it disabled so it deals no damage until EnableSlash.
        /// </summary>
        public void SetupSlashDamageSource(SingleHitColliderDamageSource damageSource, Transform vfxAttachPoint) {
            m_slashDamageSource = damageSource;
            m_slashDamageSource.Owner = Owner;
            m_slashDamageSource.LayerMask = LayerMask;
            m_slashDamageSource.TargetMask = TargetMask;
            m_slashDamageSource.DamageDealer.DamageHandler = GetDamageHandler();

            m_slashDamageSource.Init();
            m_slashDamageSource.Disable();

            m_slashVFXAttachPoint = vfxAttachPoint;
        }
        /// <summary>
        /// Enables the hitbox and plays a pooled slash VFX; DisableSlash only turns the hitbox off.
        /// </summary>
        public void EnableSlash() {
            m_slashDamageSource.Enable();
            // slash vfx
            var source = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.VFX.BaseVfx, global::Game.Combat.Scripts.Weapons_New.BaseVfxPool>.Get(Config.SlashingVFX.Value);
            var instance = source.Pop();
            instance.Play(m_slashVFXAttachPoint);
        }
        public void DisableSlash() {
            m_slashDamageSource.Disable();
        }

        /// <summary>
        /// Wired like the charged shot; each wave bullet it creates calls
        /// ActivateScytheBeamGroundPart.
        /// </summary>
        public void SetupScytheBeamWaveExecutor(Transform bulletSpawnPoint) {
            m_scytheBeamWaveExecutor = Config.ScytheBeamWaveConfig.CreateExecutor() as TravelTriggerBulletExecutor;
            m_scytheBeamWaveExecutor.Owner = Owner;
            m_scytheBeamWaveExecutor.GetDamageHandler = GetDamageHandler;
            m_scytheBeamWaveExecutor.DealerConfig = Config.ScytheBeamWaveDamageDealerConfig;
            m_scytheBeamWaveExecutor.LayerMask = LayerMask;
            m_scytheBeamWaveExecutor.TargetMask = TargetMask;
            m_scytheBeamWaveExecutor.Transform = bulletSpawnPoint;
            m_scytheBeamWaveExecutor.CheckReload = () => { return false; };
            m_scytheBeamWaveExecutor.CreationTriggerAction = ActivateScytheBeamGroundPart;

            m_scytheBeamWaveExecutor.Init();
        }
        /// <summary>
        /// This rotates the spawn transform itself, so the transform keeps that direction after the
        /// wave.
        /// </summary>
        public void IssueScytheBeamWave(Quaternion waveDirection) {
            m_isInScytheBeamWaveAction = true;
            m_scytheBeamWaveExecutor.Transform.rotation = waveDirection;
            m_scytheBeamWaveExecutor.IsAllowed = true;
        }
        /// <summary>
        /// Fills both the trail pool and the ground-burst pool to the model's Population, then
        /// records the ground offset. The stored offset is a fixed world vector, reused as is for
        /// every later wave.
        /// </summary>
        public void PreSetupScytheBeamGroundPart(Transform groundRefPoint, Transform waveSpawnPoint) {
            var data = Config.ScytheBeamWaveConfig.Data as BulletData;

            global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.BulletTrail, global::Game.Combat.Scripts.Weapons_New.BulletTrailPool>.Populate(
                Config.ScytheBeamWaveTrailPrototype,
                data.Model.Population
                );

            global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.DamageSources.BulletControlledRailDamageSource, global::Game.Combat.Scripts.Weapons_New.DamageSources.BulletControlledRailDamageSourcePool>.Populate(
                Config.ScytheBeamGroundBurstPrototype,
                data.Model.Population
                );

            // Example: spawn point at (0,2,0) and ground point at (0,0,1) give an offset of
            // (0,-2,1).
            m_scytheBeamGroundOffset = groundRefPoint.position - waveSpawnPoint.position;
        }
        /// <summary>
        /// For each wave bullet, adds a trail shifted by the ground offset and a damaging rail,
        /// both following the bullet through its update and destroy events.
        /// </summary>
        private void ActivateScytheBeamGroundPart(IBulletV2Model source) {
            var trailSource = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.BulletTrail, global::Game.Combat.Scripts.Weapons_New.BulletTrailPool>.Get(Config.ScytheBeamWaveTrailPrototype);
            var trailInstance = trailSource.Pop();
            trailInstance.Setup(
                source.HeadPosition,
                m_scytheBeamGroundOffset,
                source.Transform.rotation
                );
            source.UpdateEvent += trailInstance.OnUpdate;
            source.DestroyEvent += trailInstance.OnBulletExpire;
            trailInstance.gameObject.SetActive(true);

            var railPool = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.DamageSources.BulletControlledRailDamageSource, global::Game.Combat.Scripts.Weapons_New.DamageSources.BulletControlledRailDamageSourcePool>.Get(Config.ScytheBeamGroundBurstPrototype);
            var railInstance = railPool.Pop();
            // The rail runs from the bullet's start to its head, shifted by the offset: with
            // offset (0,-2,1), start (0,2,0) and head (0,2,5), it spans (0,0,1) to (0,0,6).
            railInstance.Setup(
                source.StartPosition + m_scytheBeamGroundOffset,
                source.HeadPosition + m_scytheBeamGroundOffset,
                source.Transform.rotation
                );
            source.UpdateEvent += railInstance.OnUpdate;
            source.DestroyEvent += railInstance.OnBulletExpire;
            railInstance.Owner = Owner;
            railInstance.LayerMask = LayerMask;
            railInstance.TargetMask = TargetMask;
            // Each rail gets its own handler from GetDamageHandler, and Init runs only after
            // owner, masks and handler are set.
            railInstance.DamageDealer.DamageHandler = GetDamageHandler();
            railInstance.gameObject.SetActive(true);
            railInstance.Init();
            railInstance.Enable();
        }

        /// <summary>
        /// Wired like the slash source and kept disabled until EnableBirdStrike.
        /// </summary>
        public void SetupBirdStrikeDamageSource(SingleHitColliderDamageSource damageSource, Transform vfxAttachPoint) {
            m_birdStrikeDamageSource = damageSource;
            m_birdStrikeDamageSource.Owner = Owner;
            m_birdStrikeDamageSource.LayerMask = LayerMask;
            m_birdStrikeDamageSource.TargetMask = TargetMask;
            m_birdStrikeDamageSource.DamageDealer.DamageHandler = GetDamageHandler();

            m_birdStrikeDamageSource.Init();
            m_birdStrikeDamageSource.Disable();

            m_birdStrikeVFXAttachPoint = vfxAttachPoint;
        }
        public void BirdStrikeSwitchIn() {
            // vfx
            var source = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.VFX.BaseVfx, global::Game.Combat.Scripts.Weapons_New.BaseVfxPool>.Get(Config.BirdStrikeSwitchInVFX.Value);
            var instance = source.Pop();
            instance.Play(m_birdStrikeVFXAttachPoint);
        }
        /// <summary>
        /// Keeps the playing flying VFX so StopBirdStrikeFlyingVFX can reach it later.
        /// </summary>
        public void BirdStrikeStartFlying() {
            var source = global::Game.Combat.Scripts.Weapons_New.BehaviourPool<global::Game.Combat.Scripts.Weapons_New.VFX.BaseVfx, global::Game.Combat.Scripts.Weapons_New.BaseVfxPool>.Get(Config.BirdStrikeFlyingVFX.Value);
            m_birdStrikingFlyingVFX = source.Pop().Play(m_birdStrikeVFXAttachPoint.transform);
        }
        public void BirdStrikeStopFlying() {
            StopBirdStrikeFlyingVFX();
        }
        /// <summary>
        /// Calls Stop and Release on the flying VFX and clears the reference, which is the null
        /// value Disable checks before calling here.
        /// </summary>
        private void StopBirdStrikeFlyingVFX() {
            m_birdStrikingFlyingVFX.Stop();
            m_birdStrikingFlyingVFX.Release();
            m_birdStrikingFlyingVFX = null;
        }
        /// <summary>
        /// The hitbox is separate from the flying VFX, so callers switch each one on and off on its
        /// own.
        /// </summary>
        public void EnableBirdStrike() {
            m_birdStrikeDamageSource.Enable();
        }
        public void DisableBirdStrike() {
            m_birdStrikeDamageSource.Disable();
        }
    }
}
