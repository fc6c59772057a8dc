/*
 * Builds and drives the scene view of the world map. On enable, it indexes the ContinentLogic and
 * ZoneLogic children and places one POI prefab per point of interest in unlocked zones of unlocked
 * continents, using the world map data. It also terraforms a zone when a biome is picked, and
 * shows the POI root only in the continent view. DoTravelLine moves a trail over the sphere, and a
 * count of live travel tweens keeps the looping sound going until the last one is killed.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.Logs;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;


namespace Oblelin.Game.WorldMap
{
    public class WorldMapLogic : MonoSingleton<WorldMapLogic>
    {
        [SerializeField] private PointOfInterestLogic m_poiPrefab;
        [SerializeField] private Transform m_poiRoot;
        [SerializeField] private float m_radius = 5.0f;
        [SerializeField] private PlanetEnabler m_planetEnabler;
        [SerializeField] private TrailRenderer m_travelLine;
        [SerializeField] private GameObject m_scanVFX;
        [SerializeField] private Transform m_scanSource;

        /// <summary>
        /// Continent views keyed by their data object; filled by SetupContinents.
        /// </summary>
        private Dictionary<ContinentData, ContinentLogic> m_continents = new Dictionary<ContinentData, ContinentLogic>();
        /// <summary>
        /// Zone views keyed by zone config, so TryGetZoneLogic looks up by the zone data's Config.
        /// </summary>
        private Dictionary<ZoneConfig, ZoneLogic> m_zones;
        private List<PointOfInterestLogic> m_created = new List<PointOfInterestLogic>();

        /// <summary>
        /// Number of travel-line tweens not yet killed; the loop sound stops only when it returns
        /// to zero.
        /// </summary>
        private int m_travelLineTweenCount;

        public Transform PoITransform => m_poiRoot;
        public PlanetEnabler Planet => m_planetEnabler;
        public float Radius => m_radius;

 

        #region Public methods

        public bool TryGetContinentLogic(ContinentData data, out ContinentLogic continentLogic)
        {
            return m_continents.TryGetValue(data, out continentLogic);
        }

        public bool TryGetZoneLogic(ZoneData data, out ZoneLogic zoneLogic)
        {
            return m_zones.TryGetValue(data.Config, out zoneLogic);
        }

        private void StartTravelLineLoopSfx()
        {
            AkSoundEngine.PostEvent("Play_UI_worldmap_level_line_loop", m_travelLine.gameObject);
        }

        private void StopTravelLineLoopSfx()
        {
            AkSoundEngine.PostEvent("Stop_UI_worldmap_level_line_loop", m_travelLine.gameObject);
        }

        public Tween DoTravelLine(Vector2 from, Vector2 to, float normalizedHeight, AnimationCurve heightCurve, float duration)
        {
            float lerpValue = 0.0f;
            Vector2 sphericPoint = from;

            // DeltaAngle takes the shortest way around. Example: from.y 350 to to.y 10 gives +20,
            // so the end y is 370 and the line crosses 360 instead of turning back through 340
            // degrees.
            float deltaAngle = Mathf.DeltaAngle(from.y, to.y);
            Vector2 finalCoordinate = new Vector2(to.x, from.y + deltaAngle);

            // The trail is moved to the start before Clear, so the jump from its old position
            // leaves no segment.
            m_travelLine.transform.position = m_planetEnabler.transform.position + from.ToSphericVector() * m_radius;
            m_travelLine.Clear();

            SetTravelLineEnable(true);
            m_travelLineTweenCount++;

            StartTravelLineLoopSfx();

            return DOTween.To(() => lerpValue, v =>
            {
                lerpValue = v;
                sphericPoint = Vector2.Lerp(from, finalCoordinate, lerpValue);
                // The height factor comes from heightCurve: at curve value 0 the point lies on the
                // radius, and at 1 it sits at radius × normalizedHeight, for example 1.2 gives 20%
                // above the surface.
                m_travelLine.transform.position = m_planetEnabler.transform.position + sphericPoint.ToSphericVector() * Mathf.Lerp(m_radius, m_radius * normalizedHeight, heightCurve.Evaluate(lerpValue));
            }, 1.0f, duration).OnKill(() =>
            {
                m_travelLineTweenCount--;
                if (m_travelLineTweenCount == 0)
                    StopTravelLineLoopSfx();
            });
        }

        public void SetTravelLineEnable(bool enable)
        {
            m_travelLine.enabled = enable;

            // Disabling stops the loop sound at once, whatever the tween count is.
            if (!enable)
                StopTravelLineLoopSfx();
        }

        public void SetScanVFXVisibility(bool visible)
        {
            m_scanVFX.SetActive(visible);
        }

        public void SetPlanetView(bool enable)
        {
            foreach (var keyValuePair in m_zones)
                keyValuePair.Value.SetPlanetView(enable);
        }

        public void SetScanSource(Vector2 sphericPoint)
        {
            m_scanSource.position = m_planetEnabler.transform.position + sphericPoint.ToSphericVector() * m_radius;
        }
        #endregion

        #region Private methods

        private void OnEnable()
        {
            EventBus.AddListener<(ZoneData, BiomeType)>(WorldMapUIEvents.BIOME_SELECTED, OnSelectBiome);
            EventBus.AddListener<Oblelin.Game.UI.WorldMap.WorldMapViewType>(WorldMapUIEvents.VIEW_CHANGED, OnViewChanged);
            
            // Continents, zones, then POIs; RebuildPoIs reads WorldMapData.Instance, so that data
            // must already be initialized when this component is enabled.
            SetupContinents();
            CreateZones();
            RebuildPoIs();
        }

        private void OnDisable()
        {
            StopTravelLineLoopSfx();

            EventBus.RemoveListener<(ZoneData, BiomeType)>(WorldMapUIEvents.BIOME_SELECTED, OnSelectBiome);
            EventBus.RemoveListener<Oblelin.Game.UI.WorldMap.WorldMapViewType>(WorldMapUIEvents.VIEW_CHANGED, OnViewChanged);
        }

        private void OnViewChanged(Oblelin.Game.UI.WorldMap.WorldMapViewType viewType)
        {
            // Points of interest are visible only in the continent view.
            m_poiRoot.gameObject.SetActive(viewType == Oblelin.Game.UI.WorldMap.WorldMapViewType.Continent);
        }

        private void OnSelectBiome((ZoneData, BiomeType) evtData)
        {
            evtData.Item1.Terraform(evtData.Item2);
        }

        private void CreateZones()
        {
            ZoneLogic[] zones = GetComponentsInChildren<ZoneLogic>();
            m_zones = new Dictionary<ZoneConfig, ZoneLogic>(zones.Length);

            foreach (ZoneLogic zoneLogic in zones)
            {
                // Zone views without a config are not registered; two views with the same config
                // make Add throw.
                if (zoneLogic.Config == null)
                    continue;

                m_zones.Add(zoneLogic.Config, zoneLogic);
            }
        }

        private void SetupContinents()
        {
            m_continents.Clear();

            ContinentLogic[] continents = GetComponentsInChildren<ContinentLogic>();
            foreach (ContinentLogic continentLogic in continents)
            {
                // Setup runs before Data is read, and continents whose Data is still null
                // afterwards are not registered.
                continentLogic.Setup();
                if (continentLogic.Data != null)
                    m_continents.Add(continentLogic.Data, continentLogic);
            }
        }

        private void RebuildPoIs()
        {
            // Previously spawned POIs are destroyed first, so re-enabling does not duplicate them.
            Clear();

            foreach (var keyValue in WorldMapData.Instance.Continents)
                if (keyValue.Value.IsUnlocked)
                    foreach (ZoneData zone in keyValue.Value.Zones)
                        if (zone.IsUnlocked)
                            foreach (PointOfInterestData data in zone.Points)
                            {
                                PointOfInterestLogic poi = Instantiate(m_poiPrefab, m_poiRoot);
                                m_created.Add(poi);

                                // M : Set the position of POI
                                //  from data
                                poi.transform.localPosition = data.Position.ToSphericVector() * m_radius;
                                poi.Setup(data);
                            }
        }

        private void Clear()
        {
            foreach (PointOfInterestLogic poiLogic in m_created)
                Destroy(poiLogic.gameObject);

            m_created.Clear();
        }
        #endregion

        public void SetOutline(bool enable, bool instant = false)
        {
            foreach(var keyValuePair in m_zones)
            {
                keyValuePair.Value.SetVisible(enable, instant);
            }
        }
    }

}
