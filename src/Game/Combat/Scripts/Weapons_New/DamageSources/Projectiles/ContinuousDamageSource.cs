/*
 * Base for damage sources that stay active across frames rather than hitting once. Enable starts a
 * coroutine that, every frame, aligns the object with its parent and runs the Tick hooks, until
 * Disable stops it. Hits go through HandleCollision, which asks the damage dealer to deal damage
 * and then puts the collider on a cooldown list. While a collider is on that list it is only
 * passed to DamageDealer.Check, not TryDealTo, and Update counts each entry down and returns
 * expired ones to a pool. A ref hit counter lets subclasses cap how many targets one pass reaches.
 */
using Game.Combat.Scripts.Weapons;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;

using Cinemachine.Utility;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public abstract class ContinuousDamageSource<T, W> : CollisionDamageSource<T>, IContinuousDamageSource
        where T : ContinuousDamageSourceConfig<W>
        where W : BulletModel
    {
        /// <summary>
        /// Colliders damaged recently, each with its remaining cooldown in seconds; lookups use
        /// DamageCooldown equality, which compares colliders only.
        /// </summary>
        private List<DamageCooldown> DamageCooldowns { get; } = new List<DamageCooldown>();

        private Coroutine m_executeCoroutine;

        private bool m_isActive;

        /// <summary>
        /// Setter only: the model is cast to W with as, so a model of another type leaves Model
        /// null.
        /// </summary>
        public BulletModel BulletModel
        {
            set => Model = value as W;
        }

        protected W Model { get; private set; }

        public override void Init()
        {
        }

        protected virtual void TickStart()
        {
            UpdateTransform();
        }

        private void UpdateTransform()
        {
            var forward = ParentTransform.forward;
            // With XYZ rotation off, the forward vector is flattened onto the horizontal plane so
            // the source never pitches; e.g. a parent forward of (0, 0.6, 0.8) becomes (0, 0, 1).
            forward = Config.AllowXyzRotation ? forward : forward.ProjectOntoPlane(Vector3.up).normalized;
            var transform = this.transform;
            transform.position = ParentTransform.position;
            transform.rotation = Quaternion.LookRotation(forward);
        }

        protected virtual void TickEnd()
        {
        }

        private void UpdateCooldown()
        {
            // Walks backwards so that removing an expired entry does not shift entries not yet
            // visited.
            for (int i = DamageCooldowns.Count - 1; i >= 0; i--)
            {
                var tuple = DamageCooldowns[i];

                // DamageCooldown is a class, so this decrement changes the stored entry in place.
                tuple.Cooldown -= Time.deltaTime;

                if (tuple.Cooldown <= 0f)
                {
                    DamageCooldowns.Remove(tuple);
                    // Expired entries go back to the same pool HandleCollision pops from.
                    IgnoreCheckObjectPool<DamageCooldown>.Push(tuple);
                }
            }
        }

        protected virtual void Tick()
        {
        }

        private IEnumerator Execute()
        {
            while (m_isActive)
            {
                TickStart();
                Tick();
                TickEnd();

                yield return null;
            }
        }

        /// <summary>
        /// Cooldowns tick here rather than in the Execute coroutine, so they keep expiring after
        /// Disable.
        /// </summary>
        private void Update()
        {
            UpdateCooldown();
        }

        public override void Destroy()
        {
            // Disable runs first so the disable sound is posted and the coroutine stopped before
            // the object is destroyed.
            Disable();
            
            Destroy(gameObject);
        }

        protected virtual void AfterEnable()
        {
            Config.EnableEvent.Post(Model.gameObject, SoundType);
        }

        protected virtual void AfterDisable()
        {
            Config.DisableEvent.Post(Model.gameObject, SoundType);
        }

        protected virtual void ImpactVfx(Vector3 point)
        {
        }

        public override void Enable()
        {
            // The guard stops a repeated Enable from starting a second coroutine or posting the
            // enable sound twice.
            if (m_isActive == true) return;
            
            base.Enable();
            
            m_isActive = true;
            AfterEnable();
            m_executeCoroutine = StartCoroutine(Execute());
        }

        public override void Disable()
        {
            // The guard stops a repeated Disable from posting the sound again or stopping a
            // coroutine that already ended.
            if (m_isActive == false) return;
            
            base.Disable();
            
            m_isActive = false;
            AfterDisable();
            StopCoroutine(m_executeCoroutine);
        }

        /// <summary>
        /// Drops dead targets, self hits and FAILURE_IS_ALLY_CON results. Every other result,
        /// including other failures, goes on to HandleResult.
        /// </summary>
        protected bool Check(BaseDamageDealer.Result check)
        {
            bool allow;

            switch (check)
            {
                case BaseDamageDealer.Result.FAILURE_IS_DEAD:
                case BaseDamageDealer.Result.FAILURE_CANNOT_DAMAGE_SELF:
                case BaseDamageDealer.Result.FAILURE_IS_ALLY_CON:
                    allow = false;
                    break;
                default:
                    allow = true;
                    break;
            }

            return allow;
        }

        /// <summary>
        /// A shield or ignored-layer result ends the pass by raising the counter straight to
        /// MaxCollisionsCount, and ignored damage leaves it unchanged. Any other result plays the
        /// impact effect and counts one more hit; e.g. with a maximum of 3 and a count of 1, a
        /// shield sets the count to 3.
        /// </summary>
        protected void HandleResult(BaseDamageDealer.Result result, Vector3 collisionPoint, ref int collisionsCount)
        {
            switch (result)
            {
                case BaseDamageDealer.Result.FAILURE_IS_SHIELDED:
                case BaseDamageDealer.Result.FAILURE_LAYER_IGNORED:
                    ImpactVfx(collisionPoint);
                    collisionsCount = Config.MaxCollisionsCount;
                    break;
                case BaseDamageDealer.Result.FAILURE_DAMAGE_IGNORED:
                    break;
                default:
                    ImpactVfx(collisionPoint);
                    collisionsCount++;
                    break;
            }
        }

        /// <summary>
        /// A single contact outside a pass counts as the pass's first hit.
        /// </summary>
        protected override void HandleCollision(Collider collider, Vector3 collisionPoint)
        {
            // The counter starts at zero and is thrown away afterwards, so no cap carries over
            // between separate contacts.
            int collisionsCount = 0;
            HandleCollision(collider, collisionPoint, ref collisionsCount);
        }

        protected void HandleCollision(Collider collider, Vector3 collisionPoint, ref int collisionsCount)
        {
            // The entry is popped before the lookup because the list is searched with an entry
            // object; each early return below pushes it back so the pool is not drained.
            var ignoreCheckObject = IgnoreCheckObjectPool<DamageCooldown>.Pop();

            ignoreCheckObject.Collider = collider;
            ignoreCheckObject.Cooldown = Config.DamageCooldown;

            // Contains matches by collider, so the cooldown value just set on the new entry plays
            // no part in the match.
            if (DamageCooldowns.Contains(ignoreCheckObject))
            {
                IgnoreCheckObjectPool<DamageCooldown>.Push(ignoreCheckObject);
                //NOTE: Damage cooldown, just check the result of damage dealing
                var check = DamageDealer.Check(collider, this);
                
                if (Check(check) == false)
                {
                    return;
                }

                HandleResult(check, collisionPoint, ref collisionsCount);
            }
            else
            {
                // Tells the dealer how many hits this pass has already made; e.g. the third target
                // of one beam pass gets DealToCount 2.
                DamageDealer.DealToCount = collisionsCount;
                var result = DamageDealer.TryDealTo(collider, this, collisionPoint);
                
                if (Check(result) == false)
                {
                    IgnoreCheckObjectPool<DamageCooldown>.Push(ignoreCheckObject);
                    return;
                }

                HandleResult(result, collisionPoint, ref collisionsCount);

                // Ignored damage neither counts nor starts a cooldown, so the collider can be
                // tried again next frame.
                if (result == BaseDamageDealer.Result.FAILURE_DAMAGE_IGNORED)
                {
                    IgnoreCheckObjectPool<DamageCooldown>.Push(ignoreCheckObject);
                    return;
                }
                
                // Any result that passed Check other than ignored damage, including shields and
                // ignored layers, puts the collider on cooldown for Config.DamageCooldown seconds.
                DamageCooldowns.Add(ignoreCheckObject);
            }
        }
    }

    /// <summary>
    /// Pooled cooldown entry keyed by collider: hashing and equality use only the collider, so two
    /// entries with different cooldowns count as equal.
    /// </summary>
    internal class DamageCooldown
    {
        public Collider Collider { get; set; }
        public float Cooldown { get; set; }

        public override int GetHashCode()
        {
            return Collider.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Compares hash codes only, so any object whose hash equals the collider's hash
            // matches.
            return obj.GetHashCode() == GetHashCode();
        }
    }
}
