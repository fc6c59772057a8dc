/*
 * Shows, above one continent on the world map, how many unexpired points of each type its unlocked
 * zones hold, and whether any of them belongs to a current mission quest objective. Setup counts
 * the points per type and fills or hides one item per type. Each frame, Update places the widget
 * over the continent's camera target and shrinks it as the continent turns away from the camera.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.WorldMap;
using Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    public class ContinentSummary : UIWidget, ISetupable<ContinentData>, IGenericSetupable
    {
        /// <summary>
        /// One item per point type, indexed through EnumArray so that slot i matches
        /// EnumArray.IndexToValue(i); slots may be null.
        /// </summary>
        [SerializeField] [EnumArray(typeof(PointOfInterestType))] ContinentSummaryItem[] m_items;

        ContinentData m_data;

        public void Setup(ContinentData data)
        {
            m_data = data;

            // Per type: Item1 counts points and Item2 marks whether at least one point links to a
            // quest mission.
            var countStates = new Dictionary<PointOfInterestType, (int, bool)>();
            // Missions named by the mission objectives of all current quests; a point counts as a
            // quest point when its mission is in this list.
            var quests = new List<MissionConfig>();
            foreach (var quest in Singleton<QuestManager>.Instance.Quests)
            {
                foreach (var objective in quest.CurrentQuestObjectives)
                {
                    if(objective.QuestObjectiveConfig is MissionQuestObjectiveConfig missionA)
                    {
                        var mission = missionA.Mission;
                        quests.Add(mission);
                    }
                }
            }

            foreach (var zone in data.Zones)
            {
                if (!zone.IsUnlocked)
                    continue;
                foreach (var dataPoint in zone.Points)
                {
                    // Expired points are left out of both the count and the quest flag.
                    if (dataPoint.IsExpired)
                        continue;
                    if (!countStates.TryGetValue(dataPoint.Config.Type, out var state))
                    {
                        state.Item1 = 0;//count of poi
                        state.Item2 = false;//is quest
                    }
                    // Example: two mission points and one expired one give Item1 = 2 for the
                    // mission type.
                    state.Item1++;
                    
                    if (dataPoint.Config is MissionPoIConfig mission && quests.Contains(mission.Mission))
                    {//it can have mulitple quest but this just to show if its quest, we dont need number of quest
                        state.Item2 = true;
                    }
                    countStates[dataPoint.Config.Type] = state;
                }
            }

            // Types with no counted point are hidden, so an item appears only when its count is at
            // least 1.
            for (int i = 0; i < m_items.Length; i++)
            {
                var item = m_items[i];
                if (item == null) continue;

                var poi = EnumArray<PointOfInterestType>.IndexToValue(i);
                if (countStates.TryGetValue(poi, out (int, bool) state))
                {
                    item.ShowInstant();
                    item.Setup(new ContinentSummaryItem.Model()
                    {
                        Count = state.Item1,
                        Quest = state.Item2,
                        Type = poi
                    });
                }
                else item.HideInstant();
            }
        }

        void Update()
        {
            // Runs every frame, but only while the world map exists and this continent has logic.
            if(MonoSingleton<WorldMapLogic>.Instance != null && MonoSingleton<WorldMapLogic>.Instance.TryGetContinentLogic(m_data, out ContinentLogic logic))
            {
                var mapCamera = MonoSingleton<WorldMapCameraController>.Instance.CinemachineBrain.OutputCamera;
                var worldmap = MonoSingleton<WorldMapLogic>.Instance;

                var continentTransform = logic.CameraTarget;
                var poiSpherePos = worldmap.PoITransform;
                UIUtility.SetUIElementPositionByWorldObject(transform as RectTransform, continentTransform.position);

                var sphericVector = logic.CenterPoint.ToSphericVector();

                // Undoes the camera rotation, applies the rotation of the point sphere, then faces
                // along the inverse of the continent center direction, so the widget tilts as the
                // globe turns.
                transform.localRotation =
                    Quaternion.Inverse(mapCamera.transform.rotation) *
                    poiSpherePos.rotation *
                    Quaternion.LookRotation(-sphericVector, Vector3.up);

                // Determine the viewing angle
                Vector3 poiRotated = transform.localRotation * Vector3.forward;
                // Maps how much the widget faces the camera to 0..1: a dot of 1 gives 1, a dot of
                // 0.5 gives 0.45, and any dot at or below about 0.09 gives 0.
                float viewingAngle = Mathf.Clamp01(Vector3.Dot(Vector3.forward, poiRotated) * 1.1f - 0.1f);

                // Set size
                float globalScale = DG.Tweening.DOVirtual.EasedValue(0, 1, viewingAngle, DG.Tweening.Ease.InOutCubic);
                // The InOutCubic curve makes the widget shrink smoothly to nothing near the
                // globe's edge.
                transform.localScale = Vector3.one * globalScale;
            }
        }
    }
}
