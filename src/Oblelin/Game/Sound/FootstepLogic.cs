/*
 * Detects footfalls from a humanoid Animator's foot bones and plays a surface-dependent Wwise
 * footstep with an optional pooled VFX. Each frame, each foot's height relative to the object is
 * checked against a hysteresis band. When a foot lands, a ray is cast down from above it to find
 * the surface. Terrain hits are resolved by sampling the splat map for the dominant layer and
 * other hits by the collider object's tag, both through FootstepConfig.
 */
using Oblelin.Engine.Database;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Oblelin.Game.Sound
{
    public class FootstepLogic : MonoBehaviour
    {
        /// <summary>
        /// A foot counts as landed below this height and as lifted above m_maxFootHeight. In
        /// between, its state is kept, so a height of 0.16 neither triggers nor resets a step,
        /// which stops jitter from retriggering.
        /// </summary>
        [SerializeField]
        private float m_minFootHeight = 0.14f;

        [SerializeField]
        private float m_maxFootHeight = 0.18f;

        [SerializeField]
        private LayerMask m_terrainMask;

        [SerializeField]
        private AK.Wwise.Event m_footstepEvent;

        [SerializeField]
        private float m_footstepOffset = 0.1f;

        [SerializeField]
        private FootstepConfig m_footstepConfig;

        /// <summary>
        /// The last surface object hit, cached so TryGetComponent only runs when the surface
        /// changes.
        /// </summary>
        private GameObject m_currentObject;
        private Terrain m_terrain;

        /// <summary>
        /// Feet start grounded, so no step plays until a foot has first risen above
        /// m_maxFootHeight.
        /// </summary>
        private bool m_leftGrounded = true;
        private bool m_rightGrounded = true;
        private bool m_onTerrain;

        /// <summary>
        /// The ray starts 1 unit above the foot and reaches 4 units, so it finds surfaces from 1
        /// above down to 3 below the foot.
        /// </summary>
        private const float RAY_OFFSET = 1f;
        private const float RAY_DISTANCE = 4f;

        // Sampling
        private Animator m_animator;
        private Transform m_leftFoot;
        private Transform m_rightFoot;

        private void Awake()
        {
            m_animator = GetComponent<Animator>();

            // Requires a humanoid Animator on this object; the bone transforms are used every
            // frame in Update.
            m_leftFoot = m_animator.GetBoneTransform(HumanBodyBones.LeftFoot);
            m_rightFoot = m_animator.GetBoneTransform(HumanBodyBones.RightFoot);
        }

        private void Update()
        {
            // Height is the world-space Y difference, not the distance along transform.up.
            Vector3 leftDistance = m_leftFoot.transform.position - transform.position;
            Vector3 rightDistance = m_rightFoot.transform.position - transform.position;

            float leftHeight = leftDistance.y;
            float rightHeight = rightDistance.y;

            if (!m_leftGrounded && (leftHeight < m_minFootHeight))
            {
                m_leftGrounded = true;
                PlayFootstep(m_leftFoot.position);
            }
            else if (m_leftGrounded && (leftHeight > m_maxFootHeight))
            {
                m_leftGrounded = false;
            }

            if (!m_rightGrounded && (rightHeight < m_minFootHeight))
            {
                m_rightGrounded = true;
                PlayFootstep(m_rightFoot.position);
            }
            else if (m_rightGrounded && (rightHeight > m_maxFootHeight))
            {
                m_rightGrounded = false;
            }
        }

        private void PlayFootstep(Vector3 position)
        {
            // Casts along -transform.up, ignores triggers and only hits m_terrainMask layers. With
            // no hit, no sound plays.
            if (Physics.Raycast(
                    new Ray(position + new Vector3(0f, RAY_OFFSET, 0f), transform.up * -1),
                    out RaycastHit hit,
                    RAY_DISTANCE,
                    m_terrainMask,
                    QueryTriggerInteraction.Ignore
                ))
            {
                GameObject hitObject = hit.collider.gameObject;
                if (hitObject != m_currentObject)
                {
                    // TryGetComponent sets m_terrain to null when the object has no Terrain, and
                    // m_onTerrain records the result.
                    m_onTerrain = hitObject.TryGetComponent(out m_terrain);
                    m_currentObject = hitObject;
                }

                if (m_onTerrain)
                {
                    SampleTerrain(hit.point);
                }
                else
                {
                    // A non-terrain surface is classified only by its GameObject tag.
                    TerrainTextureType type = m_footstepConfig.GetTagTerrainType(m_currentObject.tag);
                    PlaySound(hit.point, type);
                }
            }
        }

        private void SampleTerrain(Vector3 position)
        {
            TerrainData data = m_terrain.terrainData;

            // Transform world point to terrain splatmap point
            int mapX = Mathf.RoundToInt((position.x - m_terrain.transform.position.x) / data.size.x * data.alphamapWidth);
            int mapZ = Mathf.RoundToInt((position.z - m_terrain.transform.position.z) / data.size.z * data.alphamapHeight);

            // Constrain i to work in the splat maps
            mapX = Mathf.Clamp(mapX, 0, data.alphamapWidth - 1);
            // Points at or past the far edge would round to the width itself, so both indices are
            // clamped into the map.
            mapZ = Mathf.Clamp(mapZ, 0, data.alphamapHeight - 1);

            // Sample the terrain splat map
            float[,,] alphamap = data.GetAlphamaps(mapX, mapZ, 1, 1);

            // Get the upper indices of the layer array.
            int layers = alphamap.GetUpperBound(2) + 1;

            // This is a sample of the dominant alpha level for the terrain
            float max = 0f;
            // The terrain must have at least one layer.
            TerrainLayer layer = data.terrainLayers[0];

            // Loop through all the layers to find the one that is dominant
            for (int i = 0; i < layers; i++)
            {
                float alpha = alphamap[0, 0, i];

                if (alpha > max)
                {
                    max = alpha;
                    layer = data.terrainLayers[i];
                }
            }

            TerrainTextureType type = m_footstepConfig.GetTerrainType(layer);
            PlaySound(position, type);
        }

        private void PlaySound(Vector3 position, TerrainTextureType terrainType)
        {
            m_footstepConfig.GetFootstepSoundAndVFX(terrainType, out var footstepSwitch, out var footstepVfx);

            // The VFX is popped from a pool and played slightly ahead of the hit point along
            // transform.forward.
            if (footstepVfx.IsValid)
            {
                SelfManagedVfx vfxPrefab = (SelfManagedVfx)(ObjectNullable<SelfManagedVfx>)footstepVfx;
                BehaviourPool<BaseVfx, BaseVfxPool>.Get(vfxPrefab).Pop().Play(position + transform.forward * m_footstepOffset);
            }

            // The switch is set before the event is posted, so the event plays the sound for the
            // current surface.
            footstepSwitch.SetValue(gameObject);
            m_footstepEvent.Post(gameObject);
        }
    }
}
