/*
 * Drives a drone's ranged attacks: a primary bullet shot, a secondary ray and, for minibosses, a
 * volley of guided cubes. Update ticks both the bullet and ray executors every frame. Then, if the
 * base weapon update returns false, it turns primary or secondary input into animator triggers
 * plus queued operations. Each queued operation's Finalize arms an executor by setting IsAllowed,
 * and Update clears IsAllowed right after the next Execute, so each arming lasts one Execute call.
 * Init must run before Update, and SetupPhase swaps in the phase-two bullet executor.
 */
using Oblelin.Game.Combat;
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;
using System;
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.AI {

    public class DroneAnomalyWeapon : BaseWeapon<DroneAnomalyWeaponConfig> {
        /// <summary>
        /// Both executors are built from the config in Init; SetupPhase later replaces the bullet
        /// one.
        /// </summary>
        private IDamageSourceExecutor m_bulletExecutor;
        private IDamageSourceExecutor m_rayExecutor;

        /// <summary>
        /// Holds the last handler fetched from the owner; GetDamageHandler returns copies of it
        /// once the owner is gone.
        /// </summary>
        private DamageHandler m_damageHandler;

        /// <summary>
        /// Only read when spawning guided cubes, each of which is handed it as its Target.
        /// </summary>
        public Transform Target { get; set; }

        /// <summary>
        /// Set false when a primary attack is queued and true once its bullet is released, so it
        /// shows whether the current primary attack has fired yet.
        /// </summary>
        public bool PrimaryShot { get; set; }

        /// <summary>
        /// The first two conditions are inverted and return true while their animator parameter is
        /// false; the guided-bullet condition returns ROTATE as it is.
        /// </summary>
        private bool ConditionIsAttackComplete() {
            return !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);
        }

        private bool ConditionShoot() {
            return !Animator.GetBool(AnimationParams.IS_SHOOT_HASH);
        }

        private bool ConditionShootGuidedBullets() {
            return Animator.GetBool(AnimationParams.ROTATE_HASH);
        }

        public DroneAnomalyWeapon(DroneAnomalyWeaponConfig config) : base(config) {}

        public override void Destroy() {
            m_bulletExecutor.Destroy();
            m_rayExecutor.Destroy();
        }

        /// <summary>
        /// Enable and Disable do the same thing here: both call Clear from the base weapon.
        /// </summary>
        public override void Disable() {
            Clear();
        }

        public override void Enable() {
            Clear();
        }

        public override void Init() {
            m_bulletExecutor = Config.BulletConfig.CreateExecutor();
            m_bulletExecutor.Owner = Owner;
            m_bulletExecutor.GetDamageHandler = GetDamageHandler;
            m_bulletExecutor.DealerConfig = Config.DamageDealerConfig;
            m_bulletExecutor.Transform = Containers[AIWeaponLogic.CONTAINER_ID];
            // Reload checks always report false, for this executor and for the ray executor below.
            m_bulletExecutor.CheckReload = () => { return false; };

            m_rayExecutor = Config.RayConfig.CreateExecutor();
            m_rayExecutor.Owner = Owner;
            m_rayExecutor.GetDamageHandler = GetDamageHandler;
            m_rayExecutor.DealerConfig = Config.RayDamageDealerConfig;
            m_rayExecutor.Transform = Containers[AIWeaponLogic.CONTAINER_ID];
            m_rayExecutor.CheckReload = () => { return false; };

            // Each executor is initialised only after all of its properties are assigned.
            m_bulletExecutor.Init();
            m_rayExecutor.Init();
        }

        /// <summary>
        /// Executors are ticked before any input is read, so a shot armed by a Finalize fires on a
        /// later executor pass. An Execute that returns false ends that executor's run, and the
        /// executor is Reset.
        /// </summary>
        public override bool Update(WeaponInputData inputData) {
            m_bulletExecutor.Update();
            m_rayExecutor.Update();
            if (!m_bulletExecutor.Execute()) {
                m_bulletExecutor.Reset();
            }
            // Disarm right after executing, so the IsAllowed set by a Finalize covers a single
            // Execute call.
            m_bulletExecutor.IsAllowed = false;

            if (!m_rayExecutor.Execute()) {
                m_rayExecutor.Reset();
            }
            m_rayExecutor.IsAllowed = false;

            // When the base update returns true, no new attack is queued this frame.
            if (base.Update(inputData)) {
                return true;
            }

            // When both flags are set, primary input wins.
            if (inputData.IsPrimary) {
                EnqueuePrimaryShoot();
                return true;
            } else if (inputData.IsSecondary) {
                EnqueueSecondaryShoot();
                return true;
            }

            return false;
        }

        private void EnqueuePrimaryShoot() {
            PrimaryShot = false;
            Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetTrigger(AnimationParams.PRIMARY_ATTACK_HASH);

            // Masks are copied when the attack is queued, so the next queued attack picks up any
            // change to them.
            m_bulletExecutor.LayerMask = LayerMask;
            m_bulletExecutor.TargetMask = TargetMask;

            // Queued in order: release the bullet under the shoot condition, then finalize under
            // the attack-over condition.
            Enqueue(new Operation {
                Condition = ConditionShoot,
                Finalize = ShootBullet
            });

            Enqueue(new Operation {
                Condition = ConditionIsAttackComplete,
                Finalize = FinalizePrimary
            });
        }

        /// <summary>
        /// The random yaw is multiplied onto the container's current rotation rather than onto a
        /// stored base, so offsets add up: draws of 5 then -3 degrees leave the container 2 degrees
        /// from where it began, unless something else resets it.
        /// </summary>
        private void ShootBullet() {
            PrimaryShot = true;
            var rotation = m_bulletExecutor.Transform.rotation;
            rotation *= Quaternion.Euler(0.0f, Config.PrimaryBulletRandomAngle, 0.0f);
            m_bulletExecutor.Transform.rotation = rotation;
            m_bulletExecutor.IsAllowed = true;
        }

        private void EnqueueSecondaryShoot() {
            Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetTrigger(AnimationParams.SECONDARY_ATTACK_HASH);

            m_rayExecutor.LayerMask = LayerMask;
            m_rayExecutor.TargetMask = TargetMask;

            // Only minibosses queue the guided-cube step, and it goes ahead of the ray step;
            // ROTATE is set true here, which is the value its condition reads.
            if (Config.Miniboss) {
                Animator.SetBool(AnimationParams.ROTATE_HASH, true);
                Enqueue(new Operation {
                    Condition = ConditionShootGuidedBullets,
                    Finalize = SecondaryShoot
                });
            }

            Enqueue(new Operation {
                Condition = ConditionShoot,
                Finalize = ShootRay
            });

            Enqueue(new Operation {
                Condition = ConditionIsAttackComplete,
                Finalize = FinalizeSecondary
            });
        }

        /// <summary>
        /// The cube volley runs as a coroutine on the owner, so it spreads its launches over time
        /// after this call returns.
        /// </summary>
        private void SecondaryShoot() {
            Owner.Value.StartCoroutine(ShootGuidedBullets());
        }

        private void ShootRay() {
            m_rayExecutor.IsAllowed = true;
        }

        protected virtual void FinalizePrimary() {
            Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
        }

        private void FinalizeSecondary() {
            Animator.SetBool(AnimationParams.IS_SHOOT_HASH, false);
        }

        /// <summary>
        /// With a live owner the handler is fetched again and cached; once the owner is gone, each
        /// caller gets a copy of the last cached handler.
        /// </summary>
        private DamageHandler GetDamageHandler() {
            if (!Owner.IsNull()) {
                return m_damageHandler = Owner.Value.GetDamageHandler();
            }

            return m_damageHandler.Copy();
        }

        /// <summary>
        /// Spawns one guided cube from a fresh Instantiate of the config model. It gets its own
        /// damage dealer carrying the owner's current handler, starts at spawnPoint and takes the
        /// launcher's rotation.
        /// </summary>
        private void ShootGuidedCube(Transform spawnPoint, DroneAnomalyLogic.LauncherSetting launcher) {
            var config = Config.GuidedBulletConfig;

            var instance = UnityEngine.Object.Instantiate(config.Model).gameObject;

            var bullet = config.Create(instance) as DroneAnomalyGuidedBullet;

            bullet.DamageDealer = Config.GuidedBulletDamageDealerConfig.Create(instance);
            bullet.DamageDealer.DamageHandler = Owner.Value.GetDamageHandler();
            bullet.Target = Target;
            // The offset is the launcher's hit direction scaled by a value drawn from its hit
            // range.
            bullet.DestinationOffest = launcher.HitDirection * launcher.HitRange.Random();
            bullet.LauncherSetting = launcher;
            bullet.transform.position = spawnPoint.position;
            bullet.transform.rotation = launcher.LaunchPoint.rotation;
            bullet.Owner = Owner;
            bullet.LayerMask = LayerMask;
            bullet.TargetMask = TargetMask;
            bullet.ParentTransform = launcher.LaunchPoint;
            bullet.gameObject.SetActive(true);
            bullet.Init();
            bullet.Enable();
        }

        /// <summary>
        /// Fires one cube per launcher in array order, and in phase two adds Phase2AdditionalCubes
        /// more. With 3 launchers and 2 extra cubes that makes 5 cubes, each followed by a wait
        /// that reads CubeDelay anew.
        /// </summary>
        private System.Collections.IEnumerator ShootGuidedBullets() {
            var drone = Owner.Value as DroneAnomalyLogic;
            var launcherCount = drone.GuidedBulletLaunchers.Length;

            for (int i = 0; i < launcherCount; ++i) {
                var launcher = drone.GuidedBulletLaunchers[i];
                var spawnPoint = launcher.LaunchPoint;
                ShootGuidedCube(spawnPoint, launcher);
                yield return new WaitForSeconds(Config.CubeDelay);
            }

            if (drone.IsPhase2) {
                for (int i = 0; i < Config.Phase2AdditionalCubes; ++i) {
                    // Spawn point and launcher settings are drawn separately, so an extra cube can
                    // start at one launcher's point while using another's settings; Range's upper
                    // bound is exclusive, giving indices 0 to launcherCount - 1.
                    var spawnPoint = drone.GuidedBulletLaunchers[UnityEngine.Random.Range(0, launcherCount)].LaunchPoint;
                    var launcher = drone.GuidedBulletLaunchers[UnityEngine.Random.Range(0, launcherCount)];
                    ShootGuidedCube(spawnPoint, launcher);
                    yield return new WaitForSeconds(Config.CubeDelay);
                }
            }
        }

        /// <summary>
        /// Destroys the current bullet executor and builds a phase-two one wired the same way; the
        /// ray executor and the primary damage dealer config stay as they are.
        /// </summary>
        public void SetupPhase() {
            m_bulletExecutor.Destroy();

            m_bulletExecutor = Config.Phase2BulletConfig.CreateExecutor();
            m_bulletExecutor.Owner = Owner;
            m_bulletExecutor.GetDamageHandler = GetDamageHandler;
            m_bulletExecutor.DealerConfig = Config.DamageDealerConfig;
            m_bulletExecutor.Transform = Containers[AIWeaponLogic.CONTAINER_ID];
            m_bulletExecutor.CheckReload = () => { return false; };

            m_bulletExecutor.Init();
        }
    }
}
