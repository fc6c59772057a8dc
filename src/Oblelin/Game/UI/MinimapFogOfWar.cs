/*
 * Draws a minimap fog of war that clears around the player over time. On each zone load it builds
 * two render textures the size of the zone's minimap world rect, and it releases them on unload.
 * While the player keeps moving, Update blits the brush shader from one texture into the other,
 * shows the result and swaps the two. The textures therefore carry every area already revealed
 * from one frame to the next.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    [RequireComponent(typeof(RawImage))]
    public class MinimapFogOfWar : MonoBehaviour
    {
        [SerializeField] private Shader m_fogOfWarBrushShader;
        /// <summary>
        /// Passed to the shader as its square in Start, so a distance of 10 becomes 100.
        /// </summary>
        [SerializeField] private float m_seeDistance = 10f;
        private readonly int SEE_DISTANCE = Shader.PropertyToID("_SeeDistance");
        /// <summary>
        /// Minimum 3D distance the player must move before another brush pass is drawn, so standing
        /// still costs no blits.
        /// </summary>
        [SerializeField] private float m_refreshDistance = 0.1f;

        private RawImage m_rawImage;
        /// <summary>
        /// The two ping-pong buffers, or null while no zone with a minimap is loaded; Update hides
        /// the image in that state.
        /// </summary>
        private RenderTexture[] m_fogTexture;
        /// <summary>
        /// False means the next pass reads buffer 0 and writes buffer 1; true means the reverse.
        /// </summary>
        private bool m_doubleBuffer;
        private Material m_brushMaterial;
        private Rect m_minimapRect;
        /// <summary>
        /// Null forces a brush pass on the next Update, whatever the distance moved.
        /// </summary>
        private Vector3? m_lastPos;
        
        private readonly int MAP_SIZE = Shader.PropertyToID("_MapSize");
        private readonly int PLAYER_POSITION = Shader.PropertyToID("_PlayerPosition");


        private void Awake()
        {
            m_rawImage = GetComponent<RawImage>();
        }

        private void Start()
        {
            m_brushMaterial = new Material(m_fogOfWarBrushShader);
            m_brushMaterial.SetFloat(SEE_DISTANCE, m_seeDistance * m_seeDistance);
            
            // The current zone is also initialized below, because a zone already loaded before
            // Start fires no load event for this listener.
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, Initialize);
            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_UNLOAD, Clear);

            Initialize(ZoneManager.Instance.CurrentZone);
        }

        private void OnDestroy()
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, Initialize);
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_UNLOAD, Clear);
        }

        private void Initialize(Zone currentZone)
        {
            // If the zone has no MinimapZoneComponent, nothing changes; after a Clear the textures
            // stay null and the image stays hidden.
            if (currentZone != null && currentZone.TryGetComponent(out MinimapZoneComponent minimap))
            {
                m_minimapRect = minimap.WorldRect;

                m_fogTexture = new RenderTexture[2];
                // The width and height are truncated to ints, so one texel covers about one world
                // unit; a rect 256.7 wide gives 256 texels.
                m_fogTexture[0] = new RenderTexture((int)minimap.WorldRect.width, (int)minimap.WorldRect.height, 0);
                m_fogTexture[1] = new RenderTexture((int)minimap.WorldRect.width, (int)minimap.WorldRect.height, 0);
                m_fogTexture[0].Create();
                m_fogTexture[1].Create();

                // Only buffer 0 is filled with white. The previously active target is restored
                // afterwards, so other rendering that relies on it is unaffected.
                RenderTexture rt = RenderTexture.active;
                RenderTexture.active = m_fogTexture[0];
                GL.Clear(true, true, Color.white);
                RenderTexture.active = rt;

                m_rawImage.texture = m_fogTexture[0];

                m_brushMaterial.SetVector(MAP_SIZE, new Vector2(m_fogTexture[0].width, m_fogTexture[0].height));
                m_doubleBuffer = false;
                m_lastPos = null;
            }
        }

        private void Clear(Zone currentZone)
        {
            if (m_fogTexture != null)
            {
                m_fogTexture[0].Release();
                m_fogTexture[1].Release();
                Destroy(m_fogTexture[0]);
                Destroy(m_fogTexture[1]);
                m_fogTexture = null;
            }
        }

        /// <summary>
        /// One brush pass: read the last written buffer, write the other, then flip m_doubleBuffer.
        /// </summary>
        private void Update()
        {
            if (m_fogTexture != null
                && GameData.Instance.TryGetPlayer(out var player))
            {
                if (m_lastPos == null || Vector3.Distance(m_lastPos.Value, player.transform.position) > m_refreshDistance)
                {
                    m_rawImage.enabled = true;
                    
                    // Takes the player's x and z relative to the rect's corner. For example, a
                    // player at x 130, z 75 with a rect at (100, 50) gives (30, 25).
                    var position = new Vector2(player.transform.position.x, player.transform.position.z);
                    position -= m_minimapRect.position;
                    
                    m_brushMaterial.SetVector(PLAYER_POSITION, position);

                    var rt = m_doubleBuffer ? m_fogTexture[1] : m_fogTexture[0];
                    var write = m_doubleBuffer ? m_fogTexture[0] : m_fogTexture[1];

                    // The blit reads the previous fog and writes it into the other buffer with the
                    // brush applied, so revealed areas build up.
                    Graphics.Blit(rt, write, m_brushMaterial);
                    m_rawImage.texture = write;

                    m_doubleBuffer = !m_doubleBuffer;
                    m_lastPos = player.transform.position;
                }
            }
            else
            {
                m_rawImage.enabled = false;
            }
        }
    }
}
