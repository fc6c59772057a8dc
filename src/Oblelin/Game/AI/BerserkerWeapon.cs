/*
 * Drives a berserker creature's melee and thrown attacks. Init builds three reusable damage
 * sources, stomp, roar and headbutt, each left disabled. ThrowRock creates a new rock source on
 * every throw. EnqueueAttack starts an animation and queues an operation that keeps Attacking true
 * until the animator marks the attack over. Init must run before any attack method, because each
 * one dereferences the sources it built. Every damage call first reassigns the owner's current
 * damage handler to the dealers it is about to use.
 */
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;

namespace Oblelin.Game.AI
{
    public class BerserkerWeapon : BaseWeapon<BerserkerWeaponConfig>
    {
        /// <summary>
        /// Animator string hashes used as keys into Containers to find the objects that host the
        /// stomp and headbutt sources and the point where rocks spawn.
        /// </summary>
        private static readonly int STOMP_CONTAINER =      Animator.StringToHash("StompDamageSource");
        private static readonly int HEADBUTT_CONTAINER =   Animator.StringToHash("HeadbuttDamageSource");
        private static readonly int ROCK_CONTAINER     =   Animator.StringToHash("RockContainer");
        /// <summary>
        /// Public animator hash, so callers can pass it to EnqueueAttack as the rock-throw trigger.
        /// </summary>
        public static readonly  int ROCK_ATTACK_HASH   =   Animator.StringToHash("ROCK_ATTACK");

        private BerserkerStompDamageSource    m_stompDamageSource;
        private BerserkerRoarDamageSource     m_roarDamageSource;
        private BerserkerHeadbuttDamageSource m_headbuttDamageSource;

        /// <summary>
        /// Evaluated on every read and not cached, so each read goes through the delay's Random
        /// member again.
        /// </summary>
        public float                              RockDelay       => Config.RockDamageSourceConfig.RockDelay.Random;
        public BerserkerRockDamageSourceConfig    RockConfig      => Config.RockDamageSourceConfig;
        /// <summary>
        /// Set by EnqueueAttack and cleared only by FinalizeAttack when the queued operation ends.
        /// </summary>
        public bool                               Attacking       { get; private set; }

        /// <summary>
        /// Condition of the queued operation: stays true while the animator's attack-over bool is
        /// false, and turns false once something sets it back to true.
        /// </summary>
        private bool IsAttacking()  => !Animator.GetBool(AnimationParams.IS_ATTACK_OVER_HASH);

        private void FinalizeAttack()
        {
            Attacking = false;
        }
        
        public BerserkerWeapon(BerserkerWeaponConfig config) : base(config) {}

        /// <summary>
        /// Destroy does nothing here, and Enable and Disable both just call Clear.
        /// </summary>
        public override void Destroy() {}
        public override void Disable() { Clear(); }
        public override void Enable()  { Clear(); }

        /// <summary>
        /// Stomp and headbutt sources are attached to their container objects, while the roar
        /// source is attached to the owner's own object. Each source gets the owner, the owner cast
        /// with 'as' (null if it is not a BerserkerCharacterLogic), both masks, and dealers added
        /// to the source's object. Each is then initialised and disabled, so no source deals damage
        /// until an attack method triggers it.
        /// </summary>
        public override void Init()
        {
            m_stompDamageSource               =   Config.StompDamageSourceConfig.Create(Containers[STOMP_CONTAINER].gameObject)     as BerserkerStompDamageSource;
            m_stompDamageSource.Owner         =   Owner;
            m_stompDamageSource.Berserker     =   Owner.Value                                                                         as BerserkerCharacterLogic;
            m_stompDamageSource.LayerMask     =   LayerMask;
            m_stompDamageSource.TargetMask    =   TargetMask;
            m_stompDamageSource.DamageDealer  =   Config.StompDamageDealerConfig.Create(m_stompDamageSource.gameObject); 
            m_stompDamageSource.RageDamageDealer =  Config.RageStompDamageDealerConfig.Create(m_stompDamageSource.gameObject);
            m_stompDamageSource.Init();
            m_stompDamageSource.Disable();
            
            m_roarDamageSource               =   Config.RoarDamageSourceConfig.Create(Owner.Value.gameObject)                         as BerserkerRoarDamageSource;
            m_roarDamageSource.Owner         =   Owner;
            m_roarDamageSource.Berserker     =   Owner.Value                                                                         as BerserkerCharacterLogic;
            m_roarDamageSource.LayerMask     =   LayerMask;
            m_roarDamageSource.TargetMask    =   TargetMask;
            m_roarDamageSource.DamageDealer  =   Config.RoarDamageDealerConfig.Create(m_roarDamageSource.gameObject); 
            m_roarDamageSource.RageEnemyDamageDealer     =  Config.RageEnemyRoarDamageDealerConfig.Create(m_roarDamageSource.gameObject);
            m_roarDamageSource.RageFriendlyDamageDealer  =  Config.RageFriendlyRoarDamageDealerConfig.Create(m_roarDamageSource.gameObject);
            m_roarDamageSource.Init();
            m_roarDamageSource.Disable();

            m_headbuttDamageSource               =   Config.HeadbuttDamageSourceConfig.Create(Containers[HEADBUTT_CONTAINER].gameObject)     as BerserkerHeadbuttDamageSource;
            m_headbuttDamageSource.Owner         =   Owner;
            m_headbuttDamageSource.Berserker     =   Owner.Value                                                                         as BerserkerCharacterLogic;
            m_headbuttDamageSource.LayerMask     =   LayerMask;
            m_headbuttDamageSource.TargetMask    =   TargetMask;
            m_headbuttDamageSource.DamageDealer  =   Config.HeadbuttDamageDealerConfig.Create(m_headbuttDamageSource.gameObject);
            m_headbuttDamageSource.RageDamageDealer =  Config.RageHeadbuttDamageDealerConfig.Create(m_headbuttDamageSource.gameObject);
            m_headbuttDamageSource.Init();
            m_headbuttDamageSource.Disable();
        }
        
        /// <summary>
        /// The attack-over flag is cleared before the trigger fires and the operation is queued, so
        /// IsAttacking already returns true when the queue first checks the condition.
        /// </summary>
        public void EnqueueAttack(int attackHash)
        {
            Attacking = true;
            Animator.SetBool(AnimationParams.IS_ATTACK_OVER_HASH, false);
            Animator.SetTrigger(attackHash);
            Enqueue(new Operation
            {
                Condition = IsAttacking,
                Finalize = FinalizeAttack
            });
        }

        /// <summary>
        /// Refreshes both the normal and rage handlers before enabling. The source stays enabled
        /// until StopHeadbutt, so calls must be paired.
        /// </summary>
        public void StartHeadbutt()
        {
            m_headbuttDamageSource.DamageDealer.DamageHandler =  Owner.Value.GetDamageHandler();
            m_headbuttDamageSource.RageDamageDealer.DamageHandler =  Owner.Value.GetDamageHandler();
            m_headbuttDamageSource.Enable();
        }
        public void StopHeadbutt()  => m_headbuttDamageSource.Disable();
        
        /// <summary>
        /// count is passed unchanged to Stomp, which decides how it is used.
        /// </summary>
        public void DoStompDamage(int count)
        {
            m_stompDamageSource.DamageDealer.DamageHandler =  Owner.Value.GetDamageHandler();
            m_stompDamageSource.RageDamageDealer.DamageHandler =  Owner.Value.GetDamageHandler();
            m_stompDamageSource.Stomp(count);
        }

        /// <summary>
        /// All three roar dealers, normal, rage-enemy and rage-friendly, get the handler before
        /// Roar runs.
        /// </summary>
        public void DoRoarDamage()
        {
            m_roarDamageSource.DamageDealer.DamageHandler =  Owner.Value.GetDamageHandler();
            m_roarDamageSource.RageEnemyDamageDealer.DamageHandler =  Owner.Value.GetDamageHandler();
            m_roarDamageSource.RageFriendlyDamageDealer.DamageHandler =  Owner.Value.GetDamageHandler();
            m_roarDamageSource.Roar();
        }
        
        /// <summary>
        /// Each call creates a new rock source from the config with no host object and leaves it to
        /// manage itself after Throw.
        /// </summary>
        public void ThrowRock(Vector3 targetPosition, Vector3 targetVelocity)
        {
            var rock = (Config.RockDamageSourceConfig.Create() as BerserkerRockDamageSource);
            
            rock.transform.position = Containers[ROCK_CONTAINER].position;
            // Random.rotation gives each thrown rock a random starting orientation.
            rock.transform.rotation = Random.rotation;

            rock.Owner           =   Owner;                
            // Rocks collide against the config's own impact mask instead of the weapon's
            // LayerMask, but they share its TargetMask.
            rock.LayerMask       =   Config.RockImpactLayerMask;
            rock.TargetMask      =   TargetMask;
            rock.DamageDealer    =   Config.RockDamageDealerConfig.Create(rock.gameObject);
            rock.DamageDealer.DamageHandler =  Owner.Value.GetDamageHandler();
            // Init, Enable and then Throw: the rock needs its owner, masks and dealer set before
            // Init, and it must be enabled before it is launched.
            rock.Init();
            rock.Enable();
            rock.Throw(targetPosition, targetVelocity);
        }
    }
}
