/*
 * Continuous cone-shaped electric attack. Each tick past the cooldown, it overlaps a sphere of
 * radius Distance and sorts the results. It damages those whose nearest point lies within Angle of
 * the holder's flattened forward, up to MaxCollisionsCount. Each hit gets an arc VFX aimed at it
 * and an optional impact VFX; the remaining arc slots play at random points around a spot one unit
 * ahead. Init pools the VFX instances once, one per possible hit.
 */
using Cinemachine.Utility;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles
{
    public class TeslaDamageSource : ContinuousDamageSource<TeslaConfig, BulletModel>
    {
        private static readonly int WORLD_SPACE_TARGET_ID = Shader.PropertyToID("WorldSpaceTarget");

        private NonAllocRaycast m_nonAllocRaycast;
        /// <summary>
        /// True only when the electric VFX has at least one visual effect with a WorldSpaceTarget
        /// vector. Arc instances are pooled and played only in that case.
        /// </summary>
        private bool m_isVfxValid;
        private BaseVfx[] m_vfxs;
        private BaseVfx[] m_impactVfxs;
        /// <summary>
        /// Indices of the visual effects inside the electric VFX that expose WorldSpaceTarget; each
        /// arc writes its target position into these.
        /// </summary>
        private System.Collections.Generic.List<int> m_vfxIndices = new System.Collections.Generic.List<int>();
        
        private float m_cooldown;

        public override void Init()
        {
            base.Init();
            
            m_nonAllocRaycast = new NonAllocRaycast(32);

            if (Config.ImpactVfx)
            {
                // One impact instance per possible hit, so hit slot n in a tick always has its own
                // effect.
                m_impactVfxs = new BaseVfx[Config.MaxCollisionsCount];
                
                for (int i = 0; i < Config.MaxCollisionsCount; i++)
                    m_impactVfxs[i] = BaseVfxPool.Get(Config.ImpactVfx.Value).Pop();
            }

            if (!Config.ElectricVfx) return;
            
            //If child has property called WorldSpaceTarget , check on start.
            
            int length = Config.ElectricVfx.Value.VisualEffects.Length;
            for (int i = 0; i < length; i++)
            {
                if (Config.ElectricVfx.Value.VisualEffects[i].HasVector3(WORLD_SPACE_TARGET_ID))
                {
                    m_vfxIndices.Add(i);
                    m_isVfxValid = true;
                }
            }

            if (!m_isVfxValid) return;
            
            m_vfxs = new BaseVfx[Config.MaxCollisionsCount];
            for (int i = 0; i < Config.MaxCollisionsCount; i++)
            {
                m_vfxs[i] = BaseVfxPool.Get(Config.ElectricVfx.Value).Pop();
                m_vfxs[i].SetParent(ParentTransform);
            }
        }

        protected override void AfterDisable()
        {
            base.AfterDisable();
            
            // With the cooldown reset, the first tick after re-enabling fires at once.
            m_cooldown = 0;
        }

        protected override void Tick()
        {
            // Aims every WorldSpaceTarget effect of one arc slot at position and plays it. Does
            // nothing when no arc VFX was set up.
            void PlayVfx(int index, Vector3 position)
            {
                if (!m_isVfxValid) return;
                
                var vfx = m_vfxs[index];

                int length = m_vfxIndices.Count;
                for (int i = 0; i < length; i++)
                    vfx.VisualEffects[m_vfxIndices[i]].SetVector3(WORLD_SPACE_TARGET_ID, position);
                
                vfx.Play();
            }
            
            base.Tick();
            

            // Counts down by frame time. Once it reaches zero, half of DamageCooldown is added
            // rather than set, so any overshoot carries over. Example: with DamageCooldown 0.4, a
            // value of -0.01 becomes 0.19, giving about one pulse every 0.2 seconds.
            m_cooldown -= Time.deltaTime;
            if (m_cooldown > 0) 
                return;
            
            // Else
            m_cooldown += Config.DamageCooldown * 0.5f;

            // Can Damage
            m_nonAllocRaycast.SphereOverlap(transform.position, Config.Distance, LayerMask & Config.SearchMask);

            Vector3 origin = transform.position;
            // Forward is flattened onto the horizontal plane, so the cone ignores the holder's
            // pitch.
            Vector3 forward = ParentTransform.forward.ProjectOntoPlane(Vector3.up).normalized;
            int collisionCount = 0;

            if (m_nonAllocRaycast.NotEmpty)
            {
                // Sorting happens before a loop that stops at MaxCollisionsCount, so with more
                // candidates than slots this order decides which ones are hit.
                m_nonAllocRaycast.Sort();

                int length = m_nonAllocRaycast.Count;
                for (int i = 0; i < length; i++)
                {
                    // Forward Raycast
                    NonAllocRaycast.Data data = m_nonAllocRaycast.Results[i];
                    // Uses the point of the target's bounds nearest a spot one unit ahead, so the
                    // angle test and the arc aim at the part of the target closest to the aim line
                    // rather than at its centre.
                    Vector3 closestPoint = data.Collider.bounds.ClosestPoint(origin + forward);

                    //Key Angle
                    if (Vector3.Angle((closestPoint - origin).ProjectOntoPlane(Vector3.up).normalized, forward) > Config.Angle)
                        continue;
                    
                    // Initial Electric
                    int currentCount = collisionCount;
                    // HandleCollision advances collisionCount only on a counted hit. Comparing
                    // with the saved count shows whether this target was hit and gives its VFX
                    // slot.
                    HandleCollision(data.Collider, closestPoint, ref collisionCount);

                    if (currentCount != collisionCount)
                    {
                        PlayVfx(currentCount, closestPoint);

                        // Impact Vfx
                        if (Config.ImpactVfx)
                            m_impactVfxs[currentCount].Play(closestPoint);
                    }

                    if (collisionCount >= Config.MaxCollisionsCount)
                        break;
                }

                m_nonAllocRaycast.Clear();
            }
            
            // If real hits used every slot, no spare arcs are left to show.
            if (collisionCount >= Config.MaxCollisionsCount) return;

            // Extra Electrics
            var extraPosition = origin + forward;
            // Example: MaxCollisionsCount 4 with one hit plays slot 0 at the target and slots 1 to
            // 3 at random points one unit from the spot ahead.
            for (int i = collisionCount; i < Config.MaxCollisionsCount; i++)
                PlayVfx(i, extraPosition + Random.onUnitSphere);
        }
    }
}
