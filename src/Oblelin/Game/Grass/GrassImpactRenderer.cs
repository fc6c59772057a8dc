/*
 * Scene component that feeds the shared impact compute every frame. While impact sources exist and
 * some grass is present, it draws the impacts; otherwise it runs deplete passes for up to
 * m_depleteDuration seconds. On zone load it clears the impact data and rebinds the global impact
 * texture and map scale to the zone grid's size. When the zone has no grid, or before any zone is
 * loaded, it falls back to 300 by 300. The last instance to wake or be enabled is exposed as a
 * static singleton.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

namespace Oblelin.Game.Grass
{
    [ExecuteInEditMode]
    public class GrassImpactRenderer : MonoBehaviour
    {
        private RenderTexture m_texture;
        private Vector2 m_mapSize;
        private float m_depleteElapsedTime = 0;

        [SerializeField]
        private float m_depleteDuration = 3;

        /// <summary>
        /// Set in Awake and OnEnable and cleared in OnDestroy; GrassMesh checks it in edit mode.
        /// </summary>
        private static GrassImpactRenderer m_instance;

        public static GrassImpactRenderer Instance => m_instance;

        private void Awake()
        {
            m_instance = this;
        }

        private void OnDestroy()
        {
            m_instance = null;
        }

        private void OnEnable()
        {
            m_instance = this;

            EventBus.AddListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
            // Binds a default 300 by 300 mapping until a zone load supplies the real map size.
            SetScale(new Vector2Int(300, 300), Vector3.zero);
        }

        private void Clear()
        {
            SingletonScriptableObject<ComputeGeometrySettings>.Instance.ImpactCompute.Reset();
        }

        private void OnZoneLoaded(Zone zone)
        {
            Clear();
            if (zone.TryGetComponent(out ZoneGridComponent gridComponent))
            {
                var mapSize = gridComponent.MapSize;
                SetScale(mapSize, gridComponent.TerranOffset);
            }
            else
            {
                // Zones without a grid component get the same 300 by 300 default as OnEnable.
                SetScale(new Vector2Int(300, 300), Vector3.zero);
            }

            m_depleteElapsedTime = 0;
        }

        private void SetScale(Vector2Int mapSize, Vector3 offset)
        {
            m_mapSize = mapSize;
            m_texture = SingletonScriptableObject<ComputeGeometrySettings>.Instance.ImpactCompute.ImpactTexture;
            // The impact kernels read the texture through this global binding, so every zone load
            // rebinds the texture along with the scale.
            Shader.SetGlobalVector(GrassShaderNames.Impact.IMPACT_TEXTURE_SCALE, new Vector4(m_mapSize.x, m_mapSize.y));
            Shader.SetGlobalTexture(GrassShaderNames.Impact.IMPACT_TEXTURE, m_texture);
        }

        private void Update()
        {
            // Impacts are drawn only while some grass exists, either an enabled GrassMesh or a
            // base grass container.
            if (ImpactSource.Impacts.Count > 0 && (GrassMesh.HasActiveGrass || BaseGrassContainer.HasGrass))
            {
                ImpactSource.UpdateImpacts();
                // The map size is also used as the kernel's world size, so one texel covers
                // mapSize divided by the texture size; the offset is always zero here.
                SingletonScriptableObject<ComputeGeometrySettings>.Instance.ImpactCompute.DrawImpact(ImpactSource.Impacts, Vector2.zero, m_mapSize);
                m_depleteElapsedTime = 0;
            }
            else if (m_depleteElapsedTime < m_depleteDuration)
            {
                SingletonScriptableObject<ComputeGeometrySettings>.Instance.ImpactCompute.DrawImpactDeplete(Vector2.zero, m_mapSize);
                // The timer resets when impacts are drawn and on zone load, so each quiet period
                // gets a full depletion window.
                m_depleteElapsedTime += Time.deltaTime;
            }
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<Zone>(ZoneEvents.ON_AFTER_ZONE_LOAD, OnZoneLoaded);
        }
    }
}
