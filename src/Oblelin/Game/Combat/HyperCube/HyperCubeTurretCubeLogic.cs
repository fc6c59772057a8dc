/*
 * Moves a cube that grows and spins in place, shows a warning effect at its target point, and
 * after Fly drops along a gravity arc onto that point. On landing it triggers an explosive, asks
 * the spawner for a turret and releases itself. Setup must run before each use, because it resets
 * the flags, timers and scale left from a previous use. Release hands the cube to ReleaseEvent
 * subscribers.
 */
using UnityEngine;
using System;
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;

namespace Oblelin.Game.Combat.HyperCube {
    public class HyperCubeTurretCubeLogic : MonoBehaviour, IReleasable<HyperCubeTurretCubeLogic> {
        [SerializeField]
        float spinAngularSpeed = -180;

        [SerializeField]
        float m_startScale;

        [SerializeField]
        float m_growTime = 3;

        [SerializeField]
        SelfManagedVfx m_warningVFX;
        static readonly int VFX_SIZE_HASH     = Shader.PropertyToID("Size");
        static readonly int VFX_LIFETIME_HASH = Shader.PropertyToID("Lifetime");

        [SerializeField]
        float m_warningVFXSize = 3;

        [SerializeField]
        AK.Wwise.Event m_flySfxEvent;

        [SerializeField]
        AOEExplosiveLogic m_groundHitExplosive;

        [SerializeField]
        float m_gravityAcceleration = 1;

        [SerializeField]
        float m_turretSpawnDelay = 1;

        bool m_isWarningStarted;
        bool m_isFlying;

        float m_warningStartTime;
        float m_warningLifetime;
        float m_startGrowTime;
        float m_endGrowTime;
        Vector3 m_spinAxis;
        Vector3 m_turretPos;
        Vector3 m_flyXZVelocity;
        float m_flyYSpeed;

        HyperCubeTurretSpawnerLogic m_spawnerLogic;

        public event Action<HyperCubeTurretCubeLogic> ReleaseEvent;

        float m_endScale;

        UnityEngine.VFX.VisualEffect m_trailVFX;
        float m_startTrailSize;
        float m_endTrailSize;

        void Awake() {
            // The prefab's x scale is taken as the fully grown size for all three axes. The start
            // trail size keeps the same ratio: trail 2, start scale 0.5 and end scale 1 give 2 ×
            // 0.5 / 1 = 1.
            m_endScale = transform.localScale.x;
            m_trailVFX = GetComponent<UnityEngine.VFX.VisualEffect>();
            m_endTrailSize = m_trailVFX.GetFloat(VFX_SIZE_HASH);
            m_startTrailSize = m_endTrailSize * m_startScale / m_endScale;
        }

        public void Setup(Vector3 spinAxis, Vector3 turretPos, float warningDelay, float warningLifetime, HyperCubeTurretSpawnerLogic spawnerLogic) {
            m_isWarningStarted  = false;
            m_isFlying          = false;
            m_warningStartTime  = Time.time + warningDelay;
            m_warningLifetime   = warningLifetime;
            m_startGrowTime     = Time.time;
            m_endGrowTime       = m_startGrowTime + m_growTime;
            m_spinAxis          = spinAxis;
            m_turretPos         = turretPos;
            m_spawnerLogic      = spawnerLogic;
            transform.localScale = new Vector3(m_startScale, m_startScale, m_startScale);
            m_trailVFX.SetFloat(VFX_SIZE_HASH, m_startTrailSize);
        }

        void Update() {
            // This check sits before the flying branch, so the warning still starts on time even
            // after Fly.
            if (!m_isWarningStarted && Time.time >= m_warningStartTime) {
                m_isWarningStarted = true;
                var vfx = BehaviourPool<BaseVfx, BaseVfxPool>.Get(m_warningVFX).Pop();
                var warningVFX = vfx.VisualEffects[0];
                warningVFX.SetFloat(VFX_SIZE_HASH, m_warningVFXSize);
                warningVFX.SetFloat(VFX_LIFETIME_HASH, m_warningLifetime);
                vfx.Play(m_turretPos);
            }
            if (m_isFlying) {
                // Landing is judged by height alone, and the turret is spawned at m_turretPos
                // itself, not wherever the cube ended up.
                if (transform.position.y < m_turretPos.y) {
                    m_groundHitExplosive.Activate();
                    m_spawnerLogic.SpawnSingleTurret(m_turretPos, m_turretSpawnDelay);
                    Release();
                    return;
                }
                var speed = new Vector3(
                    m_flyXZVelocity.x, -m_flyYSpeed, m_flyXZVelocity.z);
                // Position moves with this frame's speed before gravity adds to the downward
                // speed.
                transform.position += Time.deltaTime * speed;
                m_flyYSpeed        += Time.deltaTime * m_gravityAcceleration;
                return;
            }
            transform.Rotate(m_spinAxis, Time.deltaTime * spinAngularSpeed);
            // InverseLerp clamps to 0..1, so with a 3 second grow time the cube is half grown at
            // 1.5 seconds and stays full size afterward.
            var t = Mathf.InverseLerp(m_startGrowTime, m_endGrowTime, Time.time);
            var scale = Mathf.Lerp(m_startScale, m_endScale, t);
            transform.localScale = new Vector3(scale, scale, scale);
            var trailSize = Mathf.Lerp(m_startTrailSize, m_endTrailSize, t);
            m_trailVFX.SetFloat(VFX_SIZE_HASH, trailSize);
        }

        public void Fly() {
            m_isFlying = true;
            var delta = m_turretPos - transform.position;
            // Needs the cube above the target. If delta.y is not negative, the square root gets a
            // negative input and returns NaN. Dropping 2 units with acceleration 1 gives t =
            // sqrt(4) = 2 seconds, so a horizontal offset of 4 becomes 2 units per second.
            var timeToHit = Mathf.Sqrt(-2 * delta.y / m_gravityAcceleration); // y = 0.5 * a * t^2
            m_flyXZVelocity = delta.XZ() / timeToHit; // each frame x = vx * t
            m_flyYSpeed = 0;
            // Detaching keeps a moving parent from shifting the computed world-space motion.
            transform.SetParent(null);
            m_flySfxEvent.Post(gameObject);
        }

        public void Release() {
            ReleaseEvent?.Invoke(this);
        }
    }
}
