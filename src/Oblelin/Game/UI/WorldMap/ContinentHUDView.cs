/*
 * Builds and animates the screen markers for the points of interest in unlocked zones of unlocked
 * continents. Generate first returns any earlier markers to the UI pool. It then takes one pooled
 * marker per point, except the base point, which is only stored in BasePoint. It records each
 * marker in lookups by point and by continent. Points that were never shown start fully
 * transparent and are grouped by zone in UnseenPoints. On a Show UI event, shown markers either
 * fly out from their continent's center while fading in or fly back while fading out, and each
 * tween is added to the caller's animation process so it can be awaited.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.WorldMap;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    public class ContinentHUDView : UIWidget, IUIEventListener
    {
        [SerializeField] POIHUDLogic m_poiPrefab;
        [SerializeField] float m_animationDuration;
        [SerializeField] Ease m_inEase;
        [SerializeField] Ease m_inFadeEase = Ease.OutCubic;
        [SerializeField] Ease m_outEase;
        [SerializeField] Ease m_outFadeEase = Ease.InCubic;

        /// <summary>
        /// Holds every marker made by the last Generate; each entry is also a value in m_dataToUI
        /// and a key in m_poiContinents until Clear empties all of them together.
        /// </summary>
        List<POIHUDLogic> m_poiInstances = new(100);
        public IReadOnlyList<POIHUDLogic> POIInstances => m_poiInstances;
        public PointOfInterestData BasePoint { get; private set; }

        /// <summary>
        /// Only markers whose point had WasShown false at Generate time land here, keyed by the
        /// zone they came from; the lists are created on first use per zone.
        /// </summary>
        Dictionary<ZoneData, List<POIHUDLogic>> m_unseenInstances = new();
        public IReadOnlyDictionary<ZoneData, List<POIHUDLogic>> UnseenPoints => m_unseenInstances;

        Dictionary<PointOfInterestData, POIHUDLogic> m_dataToUI = new(100);
        /// <summary>
        /// The continent value can be null when TryGetContinentLogic found nothing, so ReceiveEvent
        /// checks for null before animating.
        /// </summary>
        Dictionary<POIHUDLogic, ContinentLogic> m_poiContinents = new(100);

        /// <summary>
        /// Kept so that markers created by a later Generate get the same interactable state as
        /// those already present.
        /// </summary>
        bool m_interactable = true;
        public void SetInteractable(bool interactable)
        {
            m_interactable = interactable;

            foreach (var instance in m_poiInstances) instance.Interactable = m_interactable;
        }
        public void SetSelected(PointOfInterestData point)
        {
            // Only the marker whose Data equals point becomes selected; a point with no marker
            // deselects them all.
            foreach (var instance in m_poiInstances) instance.SetSelected(point == instance.Data);
        }
        
        /// <summary>
        /// Dictionary indexer, so asking for the base point or a point not seen by the last
        /// Generate throws KeyNotFoundException.
        /// </summary>
        public POIHUDLogic this[PointOfInterestData point] => m_dataToUI[point];
        
        protected override void OnMonoAwake()
        {
            base.OnMonoAwake();

            // Only Show events are delivered to ReceiveEvent; the registration is released in
            // OnMonoDestroy.
            m_dispatcher.Register(this, UIEvent.Show);
        }

        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();

            m_dispatcher.Release(this);
        }

        public void Generate()
        {
            // Clearing first keeps repeated calls from stacking markers; without it the dictionary
            // Add calls below would throw on the second run for the same points.
            Clear();

            foreach(var continentData in Singleton<WorldMapData>.Instance.Continents)
            {
                if (!continentData.Value.IsUnlocked) continue;

                // The return value is ignored, so continentLogic stays null for a continent
                // without logic and such markers are never animated.
                MonoSingleton<WorldMapLogic>.Instance.TryGetContinentLogic(continentData.Value, out var continentLogic);

                foreach (ZoneData zone in continentData.Value.Zones)
                {
                    if (!zone.IsUnlocked) continue;

                    foreach(PointOfInterestData point in zone.Points)
                    {
                        // The base point gets no marker; if several base points are met, the last
                        // one wins.
                        if (point.Config.Type == PointOfInterestType.BasePoint)
                        {
                            BasePoint = point;
                            continue;
                        }

                        POIHUDLogic instance = MonoSingleton<UIPool>.Instance.Get<POIHUDLogic>(m_poiPrefab, transform);
                        instance.Setup(point);
                        instance.Interactable = m_interactable;

                        m_poiContinents.Add(instance, continentLogic);
                        // Add throws if the same point is reached twice in one Generate.
                        m_dataToUI.Add(point, instance);
                        m_poiInstances.Add(instance);
                        instance.ShowInstant();

                        if (point.WasShown)
                        {
                            instance.Alpha = 1;
                        }
                        else
                        {
                            // Unseen markers are grouped by zone and kept at alpha 0; ReceiveEvent
                            // leaves their alpha alone.
                            if (!m_unseenInstances.TryGetValue(zone, out List<POIHUDLogic> instances))
                            {
                                instances = new();
                                m_unseenInstances.Add(zone, instances);
                            }

                            instances.Add(instance);
                            instance.Alpha = 0;
                        }

                        // Every marker starts at its own point position; ReceiveEvent may move it
                        // to the continent center before animating.
                        instance.SphereVector = point.Position.ToSphericVector();
                    }
                }
            }
        }

        void Clear()
        {
            foreach (POIHUDLogic instance in m_poiInstances)
            {
                MonoSingleton<UIPool>.Instance.Store(instance, true);
            }

            m_poiInstances.Clear();
            m_poiContinents.Clear();
            m_dataToUI.Clear();
            m_unseenInstances.Clear();
        }

        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, System.Threading.CancellationToken cancellationToken = default)
        {
            // Enable tells whether the HUD is showing or hiding, and Instant skips the animation.
            if (!evtData.Is(UIEvent.Show)) return;

            for (int i = 0; i < m_poiInstances.Count; i++)
            {
                var poi = m_poiInstances[i];

                // Unseen markers are only placed at their position, with no tween, so they stay
                // invisible until something else raises their alpha.
                if (!poi.Data.WasShown)
                {
                    poi.SphereVector = poi.Data.Position.ToSphericVector();
                    continue;
                }

                if (!evtData.Instant && m_poiContinents.TryGetValue(poi, out ContinentLogic continent) && continent != null)
                {
                    if (evtData.Enable)
                    {
                        // Example of showing: the marker jumps to the continent center at alpha 0,
                        // then moves to its own position while the alpha rises to 1 over
                        // m_animationDuration.
                        poi.SphereVector = continent.CenterPoint.ToSphericVector();
                        poi.Alpha = 0;
                        process.Add(DOPoIAnimation(poi, poi.Data.Position.ToSphericVector(), 1, m_inEase, m_inFadeEase).AsyncWaitForCompletion());
                    }
                    else
                    {
                        // Hiding runs the reverse: from the marker's own position back to the
                        // center while the alpha falls to 0.
                        poi.SphereVector = poi.Data.Position.ToSphericVector();
                        process.Add(DOPoIAnimation(poi, continent.CenterPoint.ToSphericVector(), 0, m_outEase, m_outFadeEase).AsyncWaitForCompletion());
                    }
                }
                else
                {
                    // Instant events and markers without continent logic are simply snapped to
                    // their own position.
                    poi.SphereVector = poi.Data.Position.ToSphericVector();
                }
            }
        }

        public void ForEachPOI(System.Action<POIHUDLogic> action)
        {
            foreach (var poi in m_poiInstances)
            {
                action(poi);
            }
        }

        /// <summary>
        /// Position and alpha tweens run side by side (Join) over the same duration;
        /// SetUpdate(true) makes them run on unscaled time, so a paused time scale does not freeze
        /// them.
        /// </summary>
        Sequence DOPoIAnimation(POIHUDLogic poi, Vector3 sphericVectorTarget, float alphaTarget, Ease ease, Ease fadeEase) =>
            DOTween.Sequence()
                .SetUpdate(true)
                .Append(DOTween.To(() => poi.SphereVector, (v) => poi.SphereVector = v, sphericVectorTarget, m_animationDuration)
                    .SetEase(ease))
                .Join(DOTween.To(() => poi.Alpha, (v) => poi.Alpha = v, alphaTarget, m_animationDuration)
                    .SetEase(fadeEase))
                .Play();
    }
}
