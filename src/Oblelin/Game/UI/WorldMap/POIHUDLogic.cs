/*
 * Drives one world map marker for a point of interest. Setup binds the point, checks that mission
 * points have mission data, and dispatches type and state events such as New, Quest, InProgress
 * and HasNoTime. Every LateUpdate projects the marker's sphere direction onto the screen, turns it
 * to match the globe, and scales and fades it by how much it faces the camera, multiplied by
 * Alpha. Hovering clears the New state on both the marker and the data, and clicking sends the
 * point on the event bus.
 */
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.WorldMap;
using DG.Tweening;
using Game.Combat.Missions;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Game.UI.WorldMap
{
    [RequireComponent(typeof(CanvasGroup))]
    public class POIHUDLogic : UIWidget,
        IPointerEnterHandler,
        IUICustomEventProvider, IUIEventProvider,
        IUIEnumEventProvider<PointOfInterestType>
    {
        [SerializeField] I2.Loc.Localize m_poiTypeText;
        [SerializeField] TextTarget m_remainingTimeText;
        [SerializeField] CanvasGroup m_canvasGroup;
        [SerializeField] TooltipElement m_tooltip;

        public PointOfInterestData Data { get; private set; }
        /// <summary>
        /// A direction on the point sphere; UpdatePosition scales it by the world map radius, and
        /// ContinentHUDView tweens it between the continent center and the point.
        /// </summary>
        public Vector3 SphereVector { get; set; }
        /// <summary>
        /// An extra fade factor multiplied into the canvas alpha in LateUpdate; it is tweened by
        /// ContinentHUDView and DOAlpha.
        /// </summary>
        public float Alpha { get; set; } = 1f;

        public PointOfInterestStateType State { get; private set; }
        public System.Type AdditionalEvents => typeof(PointOfInterestStateType);

        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.On;

        public bool Interactable
        {
            get => m_canvasGroup.interactable;
            set
            {
                m_canvasGroup.interactable = value;

                // Turning interaction off while the marker is selected also deselects it.
                if (!value && m_dispatcher.State.IsActive(UIEvent.On))
                    SetSelected(false);
            }
        }

        public void Setup(PointOfInterestData data)
        {
            // Data is stored before the check, so an invalid point is still kept, but the tooltip
            // and every state dispatch are skipped.
            Data = data;
            
            if (!ValidateData(data))
            {
                return;
            }
            
            m_tooltip.SetBinder((go) => go.ISetup(data));

            // State is only set to New here; when the point was already hovered, this line leaves
            // it as it was.
            if (!Data.WasHovered) State = PointOfInterestStateType.New;

            m_dispatcher.SetState(data.Config.Type);
            m_remainingTimeText.Set(Data.Lifetime);
            // Base points hide the type label, but its term is still set below.
            if(data.Config.Type == PointOfInterestType.BasePoint)
                m_poiTypeText.gameObject.SetActive(false);
            else
                m_poiTypeText.gameObject.SetActive(true);
            m_poiTypeText.SetTerm(Data.Config.Type.GetLocalizationTerm());
            m_dispatcher.Dispatch(PointOfInterestStateType.New, !Data.WasHovered);
            m_dispatcher.Dispatch(PointOfInterestStateType.Quest, IsQuest());
            // Complete always starts false here; SetComplete is the only way to raise it later.
            m_dispatcher.Dispatch(PointOfInterestStateType.Complete, false);
            m_dispatcher.Dispatch(PointOfInterestStateType.InProgress, IsInProgress());
            // A lifetime of exactly zero raises HasNoTime.
            m_dispatcher.Dispatch(PointOfInterestStateType.HasNoTime, Data.Lifetime == 0);
        }
        bool ValidateData(PointOfInterestData data)
        {
            if (data == null || data.Config == null)
            {
                return false;
            }

            // Mission points need both a linked mission and stored mission data; IsInProgress
            // reads MissionStatus from that data without a null check, so it depends on this
            // check.
            if (data.Config is MissionPoIConfig missionData)
            {
                if (missionData.Mission == null)
                {
                    Debug.LogError($"Mission poi {missionData} has no mission linked, fix your shit.");
                    return false;
                }

                if (Singleton<GameData>.Instance.MissionState.GetMissionData(missionData.Mission) == null)
                {
                    Debug.LogError("Cant get mission data, backend is broken.");
                    return false;
                }
            }
            
            return true;
        }

        public void SetSelected(bool selected)
        {
            m_dispatcher.Dispatch(UIEvent.On, selected);
        }
        public Task SetComplete(bool completed, bool instant, CancellationToken cancellationToken = default) =>
            m_dispatcher.Dispatch(PointOfInterestStateType.Complete, completed, instant, cancellationToken);

        /// <summary>
        /// True when any current objective of any quest is a go-to objective whose target is this
        /// point's mission; points that are not mission points are never quest points.
        /// </summary>
        bool IsQuest()
        {
            if(Data.Config is MissionPoIConfig poiData)
            {
                var quests = Singleton<QuestManager>.Instance.Quests;
                for (int i = 0, iend = quests.Count; i < iend; i++)
                {
                    var quest = quests[i];
                    var objectives = quest.CurrentQuestObjectives;
                    for(int j = 0, jend = objectives.Count; j < jend; j++)
                    {
                        var objective = objectives[j];
                        if(objective.QuestObjectiveConfig is GoToQuestObjectiveConfig goToObjective && goToObjective.TargetMission == poiData.Mission)
                            return true;
                    }
                }
            }

            return false;
        }

        bool IsComplete()
        {
            return Data.Config is MissionPoIConfig poiData &&
                Singleton<GameData>.Instance.MissionState.GetMissionData(poiData.Mission).MissionStatus ==
                MissionStatus.Complete;
        }
        
        /// <summary>
        /// True only for mission points whose stored mission status is Active.
        /// </summary>
        bool IsInProgress()
        {
            return Data.Config is MissionPoIConfig poiData &&
                Singleton<GameData>.Instance.MissionState.GetMissionData(poiData.Mission).MissionStatus ==
                MissionStatus.Active;
        }
        
        public void OnClick() => EventBus.Dispatch(WorldMapUIEvents.POINTER_CLICK_POI, Data);

        /// <summary>
        /// WasHovered is set on the shared data, so the New state stays cleared across later Setup
        /// calls; moving the marker to the last sibling draws it above the others.
        /// </summary>
        public void OnPointerEnter(PointerEventData a)
        {
            Data.WasHovered = true;
            
            State &= ~PointOfInterestStateType.New;
            m_dispatcher.Dispatch(PointOfInterestStateType.New, false, false);
            transform.SetAsLastSibling();
        }

        void UpdatePosition()
        {
            var worldmap = MonoSingleton<WorldMapLogic>.Instance;
            var poiSpherePos = worldmap.PoITransform;
            
            // Takes the sphere direction out to the sphere surface in the point transform's local
            // space, then turns it into a world position for the UI helper.
            Vector3 localSpherePoint = SphereVector * worldmap.Radius;
            UIUtility.SetUIElementPositionByWorldObject(transform as RectTransform, poiSpherePos.TransformPoint(localSpherePoint));

            // The depth is zeroed so the marker stays flat in the canvas plane.
            Vector3 pos = transform.localPosition;
            pos.z = 0;
            transform.localPosition = pos;
        }
        

        /// <summary>
        /// Each frame sets the position first, then the rotation, and then uses that rotation to
        /// work out the scale and alpha.
        /// </summary>
        void LateUpdate()
        {
            if (MonoSingleton<WorldMapLogic>.Instance == null) return;

            var mapCamera = MonoSingleton<WorldMapCameraController>.Instance.CinemachineBrain.OutputCamera;
            var poiSpherePos = MonoSingleton<WorldMapLogic>.Instance.PoITransform;

            UpdatePosition();

            transform.localRotation =
                Quaternion.Inverse(mapCamera.transform.rotation) *
                poiSpherePos.rotation *
                Quaternion.LookRotation(-SphereVector, Vector3.up);


            // Determine the viewing angle
            Vector3 poiRotated = transform.localRotation * Vector3.forward;
            // Same facing curve as the continent summary: a dot of 1 gives 1, a dot of 0.5 gives
            // 0.45, and any dot at or below about 0.09 gives 0.
            float viewingAngle = Mathf.Clamp01(Vector3.Dot(Vector3.forward, poiRotated) * 1.1f - 0.1f);

            // Set size
            float globalScale = DOVirtual.EasedValue(0, 1, viewingAngle, Ease.InOutCubic);
            transform.localScale = Vector3.one * globalScale;

            // Set alpha
            m_canvasGroup.alpha = globalScale * Alpha;
            
            Vector3 pos = transform.localPosition;
            pos.z = 0;
            transform.localPosition = pos;
        }

        /// <summary>
        /// Tweens Alpha linearly on unscaled time and returns the tween, so the caller can chain,
        /// await or kill it.
        /// </summary>
        public Tween DOAlpha(float value, float duration)
        {
            return DOTween.To(() => Alpha, (a) => Alpha = a, value, duration)
                    .SetUpdate(true)
                    .SetEase(Ease.Linear);
        }
    }
}
