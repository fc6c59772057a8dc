/*
 * Drives the world map screen. On show it loads the world map scene, listens for map pointer, zoom
 * and right-click input, and swaps between a planet HUD and a continent HUD as the camera zoom
 * crosses a threshold. Clicking a point of interest centers the camera, opens its info panel and
 * draws a travel line from the base point. Starting a point loads a mission or outpost zone, or
 * runs a dilemma or resource-collection sequence on the map. Those sequences and the mission and
 * outpost return paths all end in one end-of-day flow: highlight the finished point, rotate the
 * planet, move to the next day, show the turn report and go back to the basecamp and main HUD.
 * Long flows are stored in m_process so a newer flow can cancel an older one, and SetInteractable
 * locks input while they run.
 */
using UnityEngine;
using Oblelin.Engine.UI;
#pragma warning disable 0109
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using System.Linq;
using Oblelin.Engine.Database;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.WorldMap;
using Oblelin.Game.Phase;
using Oblelin.Game.Storage;
using Oblelin.Game.Combat;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Input;
using Game.Combat.Missions;
using TMPro;
using DG.Tweening;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.ResourceManagement.AsyncOperations;
using Oblelin.Game;
using Oblelin.Game.Item;

namespace Oblelin.Game.UI.WorldMap
{
	/// <summary>
	/// Screen for the world map; it also provides WorldMapEvent as extra UI event types for the
	/// dispatcher.
	/// </summary>
	public class WorldMapUI : UIScreen, IUICustomEventProvider
	{
		/// <summary>
		/// Turned on whenever the screen is not interactable, so that clicks do not reach the map
		/// during scripted sequences.
		/// </summary>
		[SerializeField] private GameObject m_raycastBlocker;
		[SerializeField] private UIWidget m_sceneLoadFade;
		[SerializeField] private UIWidget m_exitButton;

		[SerializeField] private ContinentHUDView m_continentHudView;
		[SerializeField] private PlanetHUDView m_planetHudView;
		[SerializeField] private PointOfInterestInfoLogic m_pointOfInterestInfoLogic;
		[SerializeField] private WorldMapZoomUI m_zoomUI;

		/// <summary>
		/// Target normalized zoom and tween settings used when a region is clicked in planet view;
		/// m_zooneInRegionEase is used only there.
		/// </summary>
		[SerializeField] private float m_zoomInRegionValue = .45f;
		[SerializeField] private float m_zoomInRegionDuration = 70f;
		[SerializeField] private Ease m_zooneInRegionEase = Ease.InCubic;
		/// <summary>
		/// Normalized zoom values below this show the continent view and values at or above it show
		/// the planet view; see UpdateViewType.
		/// </summary>
		[SerializeField] private float m_viewChangeThreshold = .5f;

		[SerializeField] private NewDayPrompt m_newDayPrompt;
		[SerializeField] private UIWidget m_updatingMap;
		[SerializeField] private UIWidget m_newDiscoveries;
		[SerializeField] private UIWidget m_pressKeyToExit;

		[SerializeField] private WorldMapResourceCollectUI m_resourceCollectUI;
		[SerializeField] private DilemmaMissionUI m_dilemmaMissionUI;

		[SerializeField] private UIWidget m_regionInfoTooltip;

		/// <summary>
		/// Settings for one camera centering move: Value is a duration when UseDuration is set,
		/// otherwise it is passed to CenterOnPoint.
		/// </summary>
		[Serializable]
		private struct CenterOnBehaviour
		{
			[SerializeField] public bool UseDuration;
			[SerializeField] public float Value;
			[SerializeField] public Ease Ease;

			/// <summary>
			/// Returns the camera tween with this behaviour's ease applied, so callers can chain it
			/// or await it.
			/// </summary>
			public Tween Do(Vector2 point)
			{
				if (UseDuration)
				{
					return WorldMapCameraController.Instance.CenterOnByDuration(point, this.Value).SetEase(this.Ease);
				}
				else
				{
					return WorldMapCameraController.Instance.CenterOnPoint(point, this.Value).SetEase(this.Ease);
				}
			}
		}

		[SerializeField] private CenterOnBehaviour m_clickOnPoICenterOn;
		[SerializeField] private CenterOnBehaviour m_clickOnContinentCenterOn;

		/// <summary>
		/// The cancellable flow that is running now; starts as an empty scope, and StartPoI refuses
		/// to start anything until it reports Finished.
		/// </summary>
		private IUIProcess m_process = UICancellationScope.Empty;
		/// <summary>
		/// Mirrors the last SetInteractable call; the input handlers check it before they act on
		/// clicks, cancel or close.
		/// </summary>
		private bool m_interactable = true;

		private WorldMapViewType m_worldMapViewType;
		/// <summary>
		/// Point whose info panel is open; clicking it again deselects it, and switching to planet
		/// view clears it.
		/// </summary>
		private PointOfInterestData m_selectedPoI;

		/// <summary>
		/// Set when the world map scene has finished loading and cleared in OnDisable; EndOfDayFlow
		/// waits for it before touching the camera.
		/// </summary>
		private bool m_sceneLoaded;
		/// <summary>
		/// True while a mission or outpost end flow is running, so that OnWorldMapSceneLoaded skips
		/// the intro animation and leaves the camera to that flow.
		/// </summary>
		private bool m_isMissionEnd;

		[Serializable]
		private struct TravelLineParameters
		{
			public float Duration;
			public AnimationCurve Ease;
			public float NormalizedHeight;
			public AnimationCurve HeightCurve;
		}
		[SerializeField] private TravelLineParameters m_travelLineParameters;

		[Serializable]
		private struct MissionCompleteAnimationParameters
		{
			public float BeforeDuration;
			public float OtherPointsAlpha;
			public TweenParameter CompletePOIFadeOutTween;
			public SimpleTweenParameter CenterPointTween;
			[Range(0, 1)] public float ZoomInValue;
			public SimpleTweenParameter ZoomInTween;
			public float AfterDuration;
		}
		[SerializeField] private MissionCompleteAnimationParameters m_missionCompleteAnimation;

		[SerializeField] private AK.Wwise.Event m_newDayPopupTextSound;
		[SerializeField] private AK.Wwise.Event m_newDayPlanetRotateSound;

		[Serializable]
		private struct NewDayAnimationParameters
		{
			public float BeforeAnimationDelay;
			public Vector3 StartRotation;
			public Vector3 AddedRotation;
			public float PromptDelay;
			public SimpleTweenParameter NewDayRotation;
			public float AfterAnimationDelay;
		}
		[SerializeField] private NewDayAnimationParameters m_newDayAnimation;

		[Serializable]
		private struct UnlockedObjectAnimationParameters
		{
			[Range(0, 1)] public float ZoomValue;
			public SimpleTweenParameter CenterPointTween;
			public float AfterCenterWait;
		}
		[SerializeField] private UnlockedObjectAnimationParameters m_unlockedContinentAnimation;
		[SerializeField] private UnlockedObjectAnimationParameters m_unlockedZoneAnimation;

		[Serializable]
		private struct NewPointAnimationParameters
		{
			public float BeforeAnimationDelay;
			[Range(0, 1)] public float ZoomInValue;
			public SimpleTweenParameter ZoomInTween;
			public SimpleTweenParameter CenterPointTween;
			public SimpleTweenParameter RevealTween;
			public float AfterAnimationDelay;
			public bool ZoomAfter;
			public float ZoomAfterValue;
			public SimpleTweenParameter ZoomAfterTween;
		}
		[SerializeField] private NewPointAnimationParameters m_newPointAnimation;
		[SerializeField] private AK.Wwise.Event m_zoomInNewPOISound;
		[SerializeField] private AK.Wwise.Event m_newPOIAppearSound;

		[SerializeField] private CenterOnBehaviour m_centerOnBaseAnimation;
		
		/// <summary>
		/// Lets the UI event system know about the WorldMapEvent values this screen dispatches.
		/// </summary>
		System.Type IUICustomEventProvider.AdditionalEvents
		{
			get { return typeof(WorldMapEvent); }
		}

		protected override void RegisterShortcuts()
		{
			// The world map key toggles the screen closed, but only while it is interactable.
			AddShortcut(InputManager.UI.WorldMap, TryClose, false);
		}
  
		private void TryClose()
		{
			if (m_interactable)
			{
				CloseScreen();
			}
		}

		public void OnScreenOpen()
		{
			DispatchSoundEvents(true);
		}

		private void DispatchSoundEvents(bool open)
		{
			// Both events are always dispatched with opposite flags, so exactly one of open or
			// close is active at a time.
			m_dispatcher.Dispatch((UIEventMask) WorldMapEvent.OpenScreen, open, false);
			m_dispatcher.Dispatch((UIEventMask) WorldMapEvent.CloseScreen, !open, false);
		} 

		public void OnCloseClick()
		{
			DispatchSoundEvents(false);
			CloseScreen();
		}

		/// <summary>
		/// Entry point for coming back from a mission; a null mission does nothing, and the flow
		/// runs without being awaited, with exceptions reported through UnityDebugCatch.
		/// </summary>
		public void StartMissionEndFlow(MissionData mission)
		{
			if (mission == null)
			{
				return;
			}

			MissionEndFlow(mission).UnityDebugCatch();
		}
		
		/// <summary>
		/// Replaces the current process with a new cancel scope and runs the end-of-day flow for
		/// the point whose mission config matches this mission.
		/// </summary>
		private async Task MissionEndFlow(MissionData mission)
		{
			// Set before the first await so that a scene load finishing during the flow sees it
			// and skips the intro animation.
			m_isMissionEnd = true;

			// Waits for any earlier flow to finish cancelling before this one takes over
			// m_process.
			await m_process.CancelWait();
			using (var cancelScope = new UICancellationScope())
			{
				m_process = cancelScope;
				
				WorldMapData.Instance.TryGetPOI(poi =>
				{
					return poi.Config is MissionPoIConfig missionPoi && missionPoi.Mission == mission.Config;
				}, out var missionPoint);
				// The completion flag passed on is true only when the mission status is Complete;
				// a failed mission still runs the flow without the fade-out.
				await EndOfDayFlow(missionPoint, mission.MissionStatus == MissionStatus.Complete, m_process.Token);
				
				m_isMissionEnd = false;
			}
		}

		public void StartOutpostEndFlow()
		{
			OutpostEndFlow().UnityDebugCatch();
		}

		/// <summary>
		/// Same as MissionEndFlow, but the point is found as the outpost whose zone is the current
		/// zone, and the flow never plays the completion fade-out.
		/// </summary>
		private async Task OutpostEndFlow()
		{
			m_isMissionEnd = true;

			await m_process.CancelWait();
			using (var cancelScope = new UICancellationScope())
			{
				m_process = cancelScope;
				
				WorldMapData.Instance.TryGetPOI(poi =>
				{
					return poi.Config is OutPostMissionPOIConfig outpostPoI
					       && outpostPoI.Zone == ZoneManager.Instance.CurrentZone;
				}, out var outpostPoint);
				await EndOfDayFlow(outpostPoint, false, m_process.Token);
				
				m_isMissionEnd = false;
			}
		}

		/// <summary>
		/// Locks or unlocks all map input together: exit button, zoom widget, continent HUD and
		/// camera, with the raycast blocker set to the opposite state.
		/// </summary>
		private void SetInteractable(bool value)
		{
			m_exitButton.SetVisibility(value);
			m_zoomUI.SetVisibility(value);
			m_raycastBlocker.SetActive(!value);
			
			m_interactable = value;
			m_continentHudView.SetInteractable(value);
			m_zoomUI.Interactable = value;
			
			// The camera controller lives in the world map scene, so it can be missing before that
			// scene has loaded.
			if (WorldMapCameraController.Instance != null)
			{
				WorldMapCameraController.Instance.Interactable = value;
			}
		}

		/// <summary>
		/// Shows the fade at once, starts the scene load and subscribes to map events;
		/// OnWorldMapSceneLoaded finishes setup and removes the fade.
		/// </summary>
		protected override void OnBeforeShow()
		{
			base.OnBeforeShow();
			m_sceneLoadFade.ShowInstant();
			
			LazySceneManager.Instance.Load(GameConfiguration.Instance.WorldMap.WorldMapScene)
				.UnityContinueWith(OnWorldMapSceneLoaded);
			
			EventBus.AddListener<PointOfInterestData>(WorldMapUIEvents.POINTER_CLICK_POI, OnPointerClickPoI);
			EventBus.AddListener<float>(WorldMapUIEvents.ZOOM_CHANGED, OnZoomChanged);
			EventBus.AddListener<ZoneLogic>(WorldMapUIEvents.POINTER_ENTER_ZONE, OnZoneEnter);
			EventBus.AddListener<ZoneLogic>(WorldMapUIEvents.POINTER_EXIT_ZONE, OnZoneExit);
			EventBus.AddListener<ZoneLogic>(WorldMapUIEvents.POINTER_CLICK_ZONE, OnClickZone);
			
			// Right click deselects the current point; removed again in OnDisable.
			InputManager.OblelinActions.UI.RightClick.performed += OnRightClick;
			m_pointOfInterestInfoLogic.HideInstant();
			m_planetHudView.Show();
			m_continentHudView.HideInstant();
			m_newDayPrompt.HideInstant();
			m_updatingMap.HideInstant();
			m_newDiscoveries.HideInstant();
			m_pressKeyToExit.HideInstant();
		}
		
		/// <summary>
		/// Undoes OnBeforeShow: hides the scene, removes every listener added there, hides tooltips
		/// and the info panel, then reports that no point info is open.
		/// </summary>
		private void OnDisable()
		{
			m_sceneLoaded = false;
			LazySceneManager.Instance.Hide(GameConfiguration.Instance.WorldMap.WorldMapScene);
			
			EventBus.RemoveListener<PointOfInterestData>(WorldMapUIEvents.POINTER_CLICK_POI, OnPointerClickPoI);
			EventBus.RemoveListener<float>(WorldMapUIEvents.ZOOM_CHANGED, OnZoomChanged);
			EventBus.RemoveListener<ZoneLogic>(WorldMapUIEvents.POINTER_ENTER_ZONE, OnZoneEnter);
			EventBus.RemoveListener<ZoneLogic>(WorldMapUIEvents.POINTER_EXIT_ZONE, OnZoneExit);
			EventBus.RemoveListener<ZoneLogic>(WorldMapUIEvents.POINTER_CLICK_ZONE, OnClickZone);

			InputManager.OblelinActions.UI.RightClick.performed -= OnRightClick;
			
			UITooltipManager.Hide(this);

			m_pointOfInterestInfoLogic.Hide().UnityContinueWith(() =>
			{
				EventBus.Dispatch<PointOfInterestData>(WorldMapUIEvents.POI_INFO_OPENED, null);
			});
		}

		private void OnZoneEnter(ZoneLogic zone)
		{
			// Region tooltips are shown only for unlocked zones while interactable and in planet
			// view; OnZoneExit and OnClickZone use the same check.
			if (!zone.Data.IsUnlocked || !m_interactable || m_worldMapViewType == WorldMapViewType.Continent)
			{
				return;
			}
			
			var tooltip = UITooltipManager.ShowCursorTooltip(this, m_regionInfoTooltip);
			tooltip.ISetupChildren(zone.Data);
		}
		
		private void OnZoneExit(ZoneLogic zone)
		{
			if (!zone.Data.IsUnlocked || !m_interactable || m_worldMapViewType == WorldMapViewType.Continent)
			{
				return;
			}
			
			UITooltipManager.Hide(this);
		}

		/// <summary>
		/// In planet view, clicking an unlocked region centers on it and zooms in; when the zoom
		/// passes m_viewChangeThreshold, OnZoomChanged switches to the continent view.
		/// </summary>
		private void OnClickZone(ZoneLogic zone)
		{
			if (!zone.Data.IsUnlocked || !m_interactable || m_worldMapViewType == WorldMapViewType.Continent)
			{
				return;
			}

			var centerOn = zone.CenterPoint;
			m_clickOnContinentCenterOn.Do(centerOn);
			WorldMapCameraController.Instance.DoZoom(m_zoomInRegionValue, m_zoomInRegionDuration, true)
				.SetEase(m_zooneInRegionEase);
			
			UITooltipManager.Hide(this);
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			EventBus.Dispatch(UIEvents.OPEN_WORLDMAP);
		}

		protected override void OnClose()
		{
			base.OnClose();
			EventBus.Dispatch(UIEvents.CLOSE_WORLDMAP);
			// Closing the screen cancels any running flow.
			m_process?.Cancel();
		}

		protected override void OnMonoDestroy()
		{
			base.OnMonoDestroy();
			m_process?.Cancel();
		}

		/// <summary>
		/// Runs once the world map scene has loaded: sets up zoom and view state, builds the
		/// continent HUD and aims the scan effect at the base point.
		/// </summary>
		private void OnWorldMapSceneLoaded()
		{
			m_zoomUI.Setup(WorldMapCameraController.Instance.NormalizedZoom);

			// Forced so the HUDs and planet view are set up even when the stored view type already
			// matches this zoom.
			UpdateViewType(WorldMapCameraController.Instance.NormalizedZoom, true);

			m_sceneLoaded = true;
			
			WorldMapCameraController.Instance.EnableZoomOffset = 1f;
			
			m_continentHudView.Generate();
			if (m_continentHudView.BasePoint != null)
			{
				var logicPosition = m_continentHudView.BasePoint.Position;
				
				WorldMapLogic.Instance.SetScanSource(logicPosition);
			}
			WorldMapLogic.Instance.SetTravelLineEnable(false);

			// In the normal path the map outline is shown, the camera jumps to the base continent
			// and the new-discoveries animation starts; at mission end the end-of-day flow
			// controls the camera, so only the outline is turned off.
			if (!m_isMissionEnd)
			{
				WorldMapLogic.Instance.SetOutline(true);
				CenterOnBaseContinentInstant();
				OnSceneLoadedAnimation().UnityDebugCatch();
			}
			else
			{
				WorldMapLogic.Instance.SetOutline(false);
			}

			// Re-applies the current interactable state, because SetInteractable may have run
			// before the camera existed.
			WorldMapCameraController.Instance.Interactable = m_interactable;
			m_sceneLoadFade.Hide();
		}

		/// <summary>
		/// Gets the center of the continent that holds the configured base point; returns false and
		/// Vector2.zero when there is no base point config or no logic for that continent.
		/// </summary>
		private bool TryGetBasePoint(out Vector2 basePoint)
		{
			var basePointData = GameConfiguration.Instance.WorldMap.BasePoI;
			if (basePointData != null)
			{
				var continent = WorldMapData.Instance.Continents[basePointData.Continent];
				if (WorldMapLogic.Instance.TryGetContinentLogic(continent, out var basePointLogic))
				{
					basePoint = basePointLogic.CenterPoint;
					return true;
				}
			}
			
			basePoint = Vector2.zero;
			return false;
		}
		
		private void CenterOnBaseContinentInstant()
		{
			if (TryGetBasePoint(out Vector2 basePoint))
			{
				// A zero-duration tween is completed at once, so the camera snaps to the base
				// continent within this call.
				WorldMapCameraController.Instance.CenterOnByDuration(basePoint, 0f).Complete();
			}
			else
			{
				Debug.LogWarning("[WorldMapUI]: Could not find base point");
			}
		}

		private void OnPointerClickPoI(PointOfInterestData poi)
		{
			if (!m_interactable)
			{
				return;
			}
			
			// Clicking the point that is already selected toggles it off.
			if (m_selectedPoI == poi)
			{
				DeselectPoI();
				return;
			}

			SelectPoI(poi);
		}

		#region Zoom Control

		private void OnZoomChanged(float normalizedZoom)
		{
			UpdateViewType(normalizedZoom);
		}

		/// <summary>
		/// Picks the view from the zoom; with the default threshold of .5, a zoom of 0.3 gives
		/// Continent and 0.7 gives Planet. Nothing changes if the view is the same, unless force is
		/// set.
		/// </summary>
		private void UpdateViewType(float normalizedZoom, bool force = false)
		{
			WorldMapViewType viewType;
			if (normalizedZoom < m_viewChangeThreshold)
			{
				viewType = WorldMapViewType.Continent;
			}
			else
			{
				viewType = WorldMapViewType.Planet;
			}

			if (m_worldMapViewType == viewType && !force)
			{
				return;
			}

			m_worldMapViewType = viewType;
			
			// Any region tooltip is hidden whenever the view changes, since region tooltips are
			// shown only in planet view.
			UITooltipManager.Hide(this);

			switch (m_worldMapViewType)
			{
				case WorldMapViewType.Continent:
				{
					m_continentHudView.Show();
					// Restores the highlight on a point that is still selected when going back to
					// the continent view.
					m_continentHudView.SetSelected(m_selectedPoI);
					m_planetHudView.Hide();
					WorldMapLogic.Instance.SetPlanetView(false);
					break;
				}
				case WorldMapViewType.Planet:
				{
					// Going to planet view removes the travel line and info panel and clears the
					// selection, so the selected point never survives a trip to planet view.
					WorldMapLogic.Instance.SetTravelLineEnable(false);
					m_continentHudView.Hide();
					m_planetHudView.Show();
					m_pointOfInterestInfoLogic.Hide();
					m_continentHudView.SetSelected(null);
					m_selectedPoI = null;
					WorldMapLogic.Instance.SetPlanetView(true);
					break;
				}
			}

			// Sent on every real change and on forced updates.
			EventBus.Dispatch(WorldMapUIEvents.VIEW_CHANGED, m_worldMapViewType);
		}

		#endregion

		private void OnRightClick(InputAction.CallbackContext obj)
		{
			if (!m_interactable)
			{
				return;
			}

			DeselectPoI();
		}

		#region POI

		/// <summary>
		/// Starts a point of interest, but only when no flow is running. The base point just pops
		/// this screen, and every other point is marked visited first.
		/// </summary>
		public void StartPoI(PointOfInterestData poiData)
		{
			if (!m_process.Finished)
			{
				return;
			}
			
			DispatchSoundEvents(false);
			
			if (poiData.Config.Type == PointOfInterestType.BasePoint)
			{
				UIManager.Instance.PopScreen(false);
				return;
			}

			poiData.IsVisited = true;

			switch (poiData.Config)
			{
				// Missions reset their stored data, record the point type and load the mission
				// zone with parameters that carry the config and point.
				case MissionPoIConfig m: {
					var missionData = GameData.Instance.MissionState.GetMissionData(m.Mission);
					missionData.Reset();
					missionData.PoIType = poiData.Config.Type;
					
					var parameters = new ZoneLoadingParameters(
						new MissionZoneParameter {Config = m.Mission, PoI = poiData}
					);
				
					ZoneManager.Instance.LoadZone(m.Mission.Zone, parameters);
					break;
				}
				case OutPostMissionPOIConfig o:
				{
					ZoneManager.Instance.LoadZone(o.Zone);
					break;
				}
				// Dilemma and resource points stay on the map and run their own sequences, each
				// ending in EndOfDayFlow.
				case DilemmaMissionPOIConfig d:
				{
					DoDilemma(d, poiData).UnityDebugCatch();
					break;
				}
				case ResourceCollectPOIConfig _:
				{
					DoCollectResources(poiData).UnityDebugCatch();
					break;
				}
			}
		}

		/// <summary>
		/// Hides the info panel, plays the reward UI, adds the rewards to the warehouse, then zooms
		/// the camera offset back out and runs the end-of-day flow as a completed point.
		/// </summary>
		private async Task DoCollectResources(PointOfInterestData poiData)
		{	
			var data = (ResourceCollectData) poiData.MissionData;
			SetInteractable(false);
			WorldMapLogic.Instance.SetOutline(false);
			WorldMapLogic.Instance.SetTravelLineEnable(false);
			
			using (var cancelScope = new UICancellationScope())
			{
				// Stored so that closing the screen or a later flow can cancel this sequence.
				m_process = cancelScope;
				
				await m_pointOfInterestInfoLogic.SetVisibility(false);
				await m_resourceCollectUI.DoResourceCollect(data.Rewards, cancelScope.Token);

				try
				{
					// Items the warehouse cannot add are skipped. An exception here is logged and
					// the flow carries on, so the day still ends.
					IStorage warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);
					foreach (ItemQuantity item in data.Rewards)
					{
						if (warehouse.CanAdd(item))
						{
							warehouse.Add(item);
						}
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e, this);
				}

				//fallthrough just in case any of the above steps fail.
				m_pointOfInterestInfoLogic.Hide();
				// Brings the zoom offset down to 0 over half a second before the end-of-day flow,
				// which also sets it to 0.
				await WorldMapCameraController.Instance.DoEnableZoomOffset(0f, 0.5f).WaitForCompletion(cancelScope.Token);
				await EndOfDayFlow(poiData, true, cancelScope.Token);
			}
		}

		/// <summary>
		/// Runs a dilemma on the map between Dilemma on and off events, then ends the day with the
		/// point marked complete.
		/// </summary>
		private async Task DoDilemma(DilemmaMissionPOIConfig dilemmaConfig, PointOfInterestData poiData)
		{
			SetInteractable(false);
			WorldMapLogic.Instance.SetOutline(false);
			WorldMapLogic.Instance.SetTravelLineEnable(false);
			
			using (var cancelScope = new UICancellationScope())
			{
				m_process = cancelScope;
				
				m_pointOfInterestInfoLogic.Hide();
				
				await m_dispatcher.Dispatch((UIEventMask) WorldMapEvent.Dilemma, true, false, cancelScope.Token);

				// Camera input is locked only while the dilemma UI is open and unlocked right
				// after it returns.
				WorldMapCameraController.Instance.Interactable = false;
				await m_dilemmaMissionUI.DoDilemmaMission(dilemmaConfig, cancelScope.Token);
				WorldMapCameraController.Instance.Interactable = true;
				
				m_pointOfInterestInfoLogic.Hide();
				await m_dispatcher.Dispatch((UIEventMask) WorldMapEvent.Dilemma, false, false, cancelScope.Token);
				
				await WorldMapCameraController.Instance.DoEnableZoomOffset(0f, 0.5f).WaitForCompletion(cancelScope.Token);
				await EndOfDayFlow(poiData, true, cancelScope.Token);
			}
		}

		/// <summary>
		/// Cancel first closes an open point panel; only when nothing is selected does it send the
		/// close sound event and cancel the screen. Does nothing while not interactable.
		/// </summary>
		protected override void OnCancel()
		{
			if (!m_interactable)
			{
				return;
			}

			if (m_selectedPoI != null)
			{
				DeselectPoI();
				return;
			}

			DispatchSoundEvents(false);
			base.OnCancel();
		}

		private void SelectPoI(PointOfInterestData poi)
		{
			// The camera recenters even when this point is already selected; the panel and travel
			// line are rebuilt only for a new point.
			m_clickOnPoICenterOn.Do(poi.Position);

			if (poi != m_selectedPoI)
			{
				m_selectedPoI = poi;
				
				// The old panel has to finish hiding before it is filled with the new point and
				// shown, and POI_INFO_OPENED is sent only after the show completes.
				m_pointOfInterestInfoLogic.Hide()
					.UnityContinueWith(() =>
					{
						m_pointOfInterestInfoLogic.Setup(poi);
						m_pointOfInterestInfoLogic.ISetup(poi);
						
						m_pointOfInterestInfoLogic.Show()
							.UnityContinueWith(() =>
							{
								EventBus.Dispatch<PointOfInterestData>(WorldMapUIEvents.POI_INFO_OPENED, poi);
							});
					});
				
				m_continentHudView.SetSelected(poi);

				// The travel line always starts from the continent HUD's base point.
				DOTravelLine(m_continentHudView.BasePoint.Position, poi.Position);
			}
		}

		/// <summary>
		/// Clears the selection and travel line at once; the null POI_INFO_OPENED is sent only
		/// after the panel has hidden.
		/// </summary>
		private void DeselectPoI()
		{
			m_pointOfInterestInfoLogic.Hide().UnityContinueWith(() =>
			{
				EventBus.Dispatch<PointOfInterestData>(WorldMapUIEvents.POI_INFO_OPENED, null);
			});
			m_selectedPoI = null;
			m_continentHudView.SetSelected(null);
			
			WorldMapLogic.Instance.SetTravelLineEnable(false);
		}

		/// <summary>
		/// Draws the arc from the base point to the chosen point with the configured height, curve
		/// and duration, and applies the AnimationCurve ease to the returned tween.
		/// </summary>
		private Tween DOTravelLine(Vector2 from, Vector2 to)
		{
			return WorldMapLogic.Instance.DoTravelLine(
					from,
					to,
					m_travelLineParameters.NormalizedHeight,
					m_travelLineParameters.HeightCurve,
					m_travelLineParameters.Duration
				)
				.SetEase(m_travelLineParameters.Ease);
		}

		#endregion

		/// <summary>
		/// Intro played after the scene loads: input is locked, new points are shown inside a
		/// cutscene scope, then the zoom offset is restored and the camera moves back to the base
		/// point.
		/// </summary>
		private async Task OnSceneLoadedAnimation()
		{
			SetInteractable(false);
			WorldMapCameraController.Instance.EnableZoomOffset = 0f;

			//set zoom in until the animation is completed
			using (var cutsceneScope = new CutsceneScope(true))
			using (var cancelScope = new UICancellationScope(cutsceneScope.Token))
			{
				await ShowNewlyGeneratedPoints(cancelScope.Token);
			}
			var zoomOut = WorldMapCameraController.Instance.DoEnableZoomOffset(1f, .2f).AsyncWaitForCompletion();
			if (m_newPointAnimation.ZoomAfter)
			{
				var zoomAfter = WorldMapCameraController.Instance
					               .DoZoom(m_newPointAnimation.ZoomAfterValue,
						               m_newPointAnimation.ZoomAfterTween.Duration).SetEase(m_newPointAnimation.ZoomAfterTween.Ease)
					               .AsyncWaitForCompletion();
				// When ZoomAfter is set, the offset restore and the extra zoom run together and
				// both must finish.
				await Task.WhenAll(zoomOut, zoomAfter);
			}
			else
			{
				await zoomOut;
			}
			if (TryGetBasePoint(out var basePoint))
			{
				// Not cancellable, so input is unlocked only after the camera reaches the base
				// point.
				await m_centerOnBaseAnimation.Do(basePoint).WaitForCompletion(CancellationToken.None);
			}
			SetInteractable(true);
		}

		/// <summary>
		/// Shared end-of-day sequence. It waits for the scene, locks input, rebuilds the continent
		/// HUD with every point dimmed except poiData, and may play the completion animation. It
		/// then runs the new-day animation and turn report, goes back to the basecamp zone if
		/// needed, and pops back to the main HUD.
		/// </summary>
		private async Task EndOfDayFlow(PointOfInterestData poiData, bool complete, CancellationToken cancellationToken)
		{
			// Mission and outpost flows can start before the scene has loaded; the camera and HUD
			// calls below need the scene.
			await TaskUtils.WaitUntil(() => m_sceneLoaded);
			WorldMapCameraController.Instance.EnableZoomOffset = 0f;
			WorldMapCameraController.Instance.SetNewDay(false);
			SetInteractable(false);
			
			m_continentHudView.Generate();
			WorldMapLogic.Instance.SetOutline(false);

			// Points are marked as hovered and given their alpha at once; the tween then targets
			// the same alpha. Only the finished point stays at full alpha.
			foreach (var poi in m_continentHudView.POIInstances)
			{
				poi.Data.WasHovered = true;
				poi.Alpha = (poiData == poi.Data) ? 1f : m_missionCompleteAnimation.OtherPointsAlpha;
				poi.DOAlpha(poiData == poi.Data ? 1f : m_missionCompleteAnimation.OtherPointsAlpha, 0.2f);
				poi.Setup(poi.Data);
			}
			
			m_continentHudView.ShowInstant();
			
			//Fallthrough any error that may occur
			try
			{
				//Center On Continent instantly
				CenterOnBaseContinentInstant();

				//Find out if the current passed POI needs to be shown
				//First find out if it was in a mission, so it will show mission completion
				var showCompletePoI = false;
				// Example: a non-repeatable mission that does not expire next day shows completion
				// if it is static and Complete, or not static and either Fail or Complete. A
				// static one that failed is not shown. Any mission point that expires next day is
				// shown.
				if (poiData != null)
				{
					if (poiData.Config is MissionPoIConfig missionConfig)
					{
						if (poiData.ExpireNextDay)
						{
							showCompletePoI = true;
						}
						else if (!missionConfig.Mission.Repeatable)
						{
							var missionData = GameData.Instance.MissionState.GetMissionData(missionConfig.Mission);
							if (poiData.Config.IsStatic && missionData.MissionStatus == MissionStatus.Complete)
							{
								showCompletePoI = true;
							}
							else if (!poiData.Config.IsStatic && 
							         (missionData.MissionStatus == MissionStatus.Fail ||
							         missionData.MissionStatus == MissionStatus.Complete))
							{
								showCompletePoI = true;
							}
						}
					}
					else
					{
						/*
						 * if it's not a mission, only show it for non-static points
						 * that expire next day or were visited.
						 */
						if (!poiData.Config.IsStatic)
						{
							if (poiData.ExpireNextDay || poiData.IsVisited)
							{
								showCompletePoI = true;
							}
						}
					}
				}

				if (showCompletePoI)
				{
					//Transition the scene into a map view
					await ShowCompletePoI(poiData, complete, cancellationToken);
				}
				else
				{
					// Without a completion animation, both HUDs are simply hidden before the new
					// day starts.
					await m_continentHudView.SetVisibility(false, true, cancellationToken);
					await m_planetHudView.SetVisibility(false, true, cancellationToken);
				}

				WorldMapLogic.Instance.SetScanVFXVisibility(false);
				await NewDayAnimation(cancellationToken);
				await DisplayTurnReport();
			}
			catch (Exception e)
			{
				Debug.LogError("Exception received in mission end flow");
				Debug.LogException(e, gameObject);
			}

			// Runs even after an exception above, so the scan effect and outline always come back
			// on.
			WorldMapLogic.Instance.SetScanVFXVisibility(true);
			WorldMapLogic.Instance.SetOutline(true);

			var basecampZoneConfig = GameConfiguration.Instance.BasecampZone;
			var basecampZone = ObjectDatabase.Instance.GetObject<Zone>(basecampZoneConfig);

			// Loads the basecamp and sets the game state to Normal only when the current zone is
			// another one.
			if (ZoneManager.Instance.CurrentZone != basecampZone)
			{
				await ZoneManager.Instance.LoadZone(basecampZone, new ZoneLoadingParameters(new PlayerSpawnParameter(-1, true)));
				GameStateManager.Instance.SwitchState(GameState.Normal);
			}

			SetInteractable(true);

			// Leaves the map for the main HUD only if this screen or the turn report is on top,
			// after waiting for the UI manager to be idle.
			if (UIManager.Instance.CurrentScreen == this || UIManager.IsCurrent<EndOfDayReportUI>())
			{
				HideInstant();
				
				await UITaskUtils.WaitUntil(() => !UIManager.Instance.IsBusy);
				await UIManager.Instance.PopBackTo<MainHUD>(false);
			}
		}

		/// <summary>
		/// Centers and zooms on the finished point, marks it complete and fades it out when
		/// complete is true, then fades every point and hides the HUDs. The UI Cancel input can
		/// skip the steps that use the inner token.
		/// </summary>
		private async Task ShowCompletePoI(PointOfInterestData poi, bool complete, CancellationToken cancellationToken)
		{
			using (var cancelScope = new UICancellationScope(InputManager.UI.Cancel, cancellationToken))
			{
				var token = cancelScope.Token;
				
				var poiUI = m_continentHudView[poi];
				poiUI.SetComplete(false, true, cancellationToken);
				
				//center and zoom in on current POI, wait for other points to fade out
				await DOTween.Sequence()
					.Append(WorldMapCameraController.Instance.CenterOnPoint(
						poi.Position, m_missionCompleteAnimation.CenterPointTween.Duration)
					.SetEase(m_missionCompleteAnimation.CenterPointTween.Ease))
					.Join(WorldMapCameraController.Instance
						.DoZoom(m_missionCompleteAnimation.ZoomInValue, m_missionCompleteAnimation.ZoomInTween.Duration, true)
					.SetEase(m_missionCompleteAnimation.ZoomInTween.Ease))
					.WaitForCompletion(token, false);

				//wait a bit so the player can observe the current POI
				await m_updatingMap.Show(token);
				await UITaskUtils.SecondsDelay(m_missionCompleteAnimation.BeforeDuration, token);
				await poiUI.SetComplete(true, false, cancellationToken);

				if (complete)
				{
					//tween the POI completing and fading out
					await DOTween.To(() => poiUI.Alpha, value => poiUI.Alpha = value, 0f, m_missionCompleteAnimation.CompletePOIFadeOutTween.Duration)
						.ApplyParameter(m_missionCompleteAnimation.CompletePOIFadeOutTween)
						.WaitForCompletion(cancellationToken);
				}

				await UITaskUtils.SecondsDelay(m_missionCompleteAnimation.AfterDuration, token);
				
				// Every point, including the finished one, fades to 0 over .2 seconds, and the
				// delay below waits for that.
				foreach (var visiblePoint in m_continentHudView.POIInstances)
				{
					visiblePoint.DOAlpha(0, .2f);
				}

				await UITaskUtils.SecondsDelay(.2f, token);
				
				//Fallthrough, hide needed stuff after animation, and go forward
				m_planetHudView.HideInstant();
				await m_continentHudView[poi].SetVisibility(false, true, token);
				await m_updatingMap.Hide(token);
			}
		}

		private async Task ShowUnlockedContinent(UICancellationScope cancelScope)
		{
			var data = WorldMapData.Instance;
			if (!data.HasUnseenContinents())
			{
				return;
			}
			
			var cancellationToken = cancelScope.Token;
			//Show the newly unlocked continent
			foreach (var continentData in data.Continents.Values)
			{
				if (continentData.IsUnlocked && !continentData.WasSeen)
				{
					if (WorldMapLogic.Instance.TryGetContinentLogic(continentData, out var continentLogic))
					{
						//zoom in
						continentData.WasSeen = true;
						var centerOn = continentLogic.CenterPoint;
						var center = 
							WorldMapCameraController.Instance.CenterOnPoint(centerOn, m_unlockedContinentAnimation.CenterPointTween.Duration)
								.SetEase(m_unlockedContinentAnimation.CenterPointTween.Ease);
						var zoomIn = WorldMapCameraController.Instance
							.DoZoom(m_unlockedContinentAnimation.ZoomValue, center.Duration(true))
							.SetEase(m_unlockedContinentAnimation.CenterPointTween.Ease);

						await Task.WhenAll
						(
							center.WaitForCompletion(cancellationToken, false),
							zoomIn.WaitForCompletion(cancellationToken)
						);
						
						//wait a little bit, let the player observe(?)
						await UITaskUtils.SecondsDelay(m_unlockedContinentAnimation.AfterCenterWait, cancellationToken);
					}
				}
			}
		}

		/// <summary>
		/// Pushes the turn report over the map without hiding it, resets the camera to the base
		/// continent at full zoom, and waits for the report's next-turn event.
		/// </summary>
		private async Task DisplayTurnReport()
		{
			var turnReport = await UIManager.Instance.Push<EndOfDayReportUI>(TransitionType.DontHide);

			CenterOnBaseContinentInstant();
			WorldMapCameraController.Instance.SetZoom(1f);
			
			m_planetHudView.HideInstant();
			await UITaskUtils.WaitForUnityEvent(turnReport.OnNextTurn);
		}
		
		/// <summary>
		/// Hides the HUDs, rotates the planet while showing the new-day prompt after a delay, calls
		/// DaySystemHelper.NextDay, then waits for any key before hiding the prompt. The UI Cancel
		/// input can skip the animated part.
		/// </summary>
		private async Task NewDayAnimation(CancellationToken parentToken)
		{
			var planetTransform = WorldMapLogic.Instance.Planet.transform;

			using (var cancelScope = new UICancellationScope(InputManager.UI.Cancel, parentToken))
			{
				var cancellationToken = cancelScope.Token;
				
				// The continent HUD hide is not awaited; only the planet HUD hide is waited for,
				// and both run at the same time.
				m_continentHudView.Hide(cancelScope.Token);
				await m_planetHudView.Hide(cancelScope.Token);

				await UITaskUtils.SecondsDelay(m_newDayAnimation.BeforeAnimationDelay, cancellationToken);

				WorldMapCameraController.Instance.SetNewDay(true);

				// Runs next to the rotation, so the prompt shows PromptDelay seconds into the
				// spin.
				async Task ShowNewDayPrompt()
				{
					await UITaskUtils.SecondsDelay(m_newDayAnimation.PromptDelay, cancellationToken);
					
					//if we're cancelling here, do not play the posteevent
					//in the case that the animation is cancelled while playing
					if (!cancellationToken.IsCancellationRequested)
					{
						UISoundManager.Instance.PostEvent(m_newDayPopupTextSound);
					}
					
					await m_newDayPrompt.Show(cancellationToken);
				}

				// Target is the current angles plus AddedRotation; for example, a Y of 30 plus 360
				// gives 390, and FastBeyond360 turns past 360 degrees instead of taking the
				// shortest path.
				var planetRotation = planetTransform.localRotation.eulerAngles + m_newDayAnimation.AddedRotation;

				if (!cancellationToken.IsCancellationRequested)
				{
					m_newDayPlanetRotateSound.Post(planetTransform.gameObject);
				}
				
				await Task.WhenAll(
					ShowNewDayPrompt(),
					planetTransform.DOLocalRotate(planetRotation,
							m_newDayAnimation.NewDayRotation.Duration, RotateMode.FastBeyond360)
						.SetEase(m_newDayAnimation.NewDayRotation.Ease)
						.WaitForCompletion(cancellationToken)
				);
				
				// If the animation was skipped, the rotation sound is stopped at once; otherwise
				// it keeps playing until the prompt is hidden at the end.
				if (cancellationToken.IsCancellationRequested)
				{
					m_newDayPlanetRotateSound.Stop(planetTransform.gameObject);
				}

				UISoundManager.Instance.StopEvent(m_newDayPopupTextSound);
			
				await UITaskUtils.SecondsDelay(m_newDayAnimation.AfterAnimationDelay, cancellationToken);
			}

			// The day advances after the animation, even if it was cancelled.
			await DaySystemHelper.NextDay();

			await m_pressKeyToExit.Show();
			await UITaskUtils.WaitForInput(InputManager.UI.AnyKey);
			m_pressKeyToExit.HideInstant();

			await m_newDayPrompt.Hide();
			m_newDayPlanetRotateSound.Stop(planetTransform.gameObject);
		}

		/// <summary>
		/// Zooms in and reveals each zone's unseen points in turn, first playing the unlock
		/// animation for a zone that is newly unlocked. Returns at once when there are none.
		/// </summary>
		private async Task ShowNewlyGeneratedPoints(CancellationToken cancellationToken)
		{
			if (m_continentHudView.UnseenPoints.Count == 0)
			{
				return;
			}

			await UITaskUtils.SecondsDelay(m_newPointAnimation.BeforeAnimationDelay, cancellationToken);
			
			await m_newDiscoveries.Show(cancellationToken);
			
			//if we're cancelling here, do not play the posteevent
			//in the case that the animation is cancelled while playing
			if (!cancellationToken.IsCancellationRequested)
			{
				UISoundManager.Instance.PostEvent(m_zoomInNewPOISound);
			}
			
			await WorldMapCameraController.Instance
				.DoZoom(m_newPointAnimation.ZoomInValue, m_newPointAnimation.ZoomInTween.Duration, true)
				.SetEase(m_newPointAnimation.ZoomInTween.Ease)
				.WaitForCompletion(cancellationToken);
			
			// Zones with no logic in the scene are skipped, so their points are not revealed here.
			foreach (var (zone, pointList) in m_continentHudView.UnseenPoints)
			{
				if (!WorldMapLogic.Instance.TryGetZoneLogic(zone, out ZoneLogic logicZone))
				{
					continue;
				}
				
				var centerPoint = logicZone.CenterPoint;

				//zoom in the new zone if it's unlocked, all points belong to the same zone
				if (zone.IsUnlocked && !zone.WasSeen)
				{
					await ShowZoneUnlocked(zone, logicZone, cancellationToken);
				}
				
				//Move the camera
				await ShowNewPoints(centerPoint, pointList, cancellationToken);
			}
			
			await UITaskUtils.SecondsDelay(m_newPointAnimation.AfterAnimationDelay, cancellationToken);
			await m_newDiscoveries.Hide(cancellationToken);
		}

		/// <summary>
		/// Marks the zone seen, shows it locked, centers and zooms on it together, then plays the
		/// unlock and clears the locked state.
		/// </summary>
		private async Task ShowZoneUnlocked(ZoneData zone, ZoneLogic zoneLogic, CancellationToken cancellationToken)
		{
			zone.WasSeen = true;
			var centerOn = zoneLogic.CenterPoint;
			var zoneAnimator = zoneLogic.Animator;

			zoneAnimator.SetLocked(true, true);
						
			var center = 
				WorldMapCameraController.Instance.CenterOnPoint(centerOn, m_unlockedZoneAnimation.CenterPointTween.Duration)
					.SetEase(m_unlockedZoneAnimation.CenterPointTween.Ease);
			// The zoom uses the center tween's full duration, loops included, so both moves finish
			// at the same time.
			var zoomIn = WorldMapCameraController.Instance
				.DoZoom(m_unlockedZoneAnimation.ZoomValue, center.Duration(true))
				.SetEase(m_unlockedZoneAnimation.CenterPointTween.Ease);

			await Task.WhenAll
			(
				center.WaitForCompletion(cancellationToken, false),
				zoomIn.WaitForCompletion(cancellationToken)
			);

			zoneAnimator.PlayUnlocked();
						
			zoneAnimator.SetLocked(false, false);
						
			//wait a little bit, let the player observe(?)
			await UITaskUtils.SecondsDelay(m_unlockedContinentAnimation.AfterCenterWait, cancellationToken);
		}

		/// <summary>
		/// Centers on the zone, then reveals its points one by one; each is marked shown, made
		/// visible, and faded to full alpha before the next one starts.
		/// </summary>
		private async Task ShowNewPoints(Vector2 centerPoint, List<POIHUDLogic> pointList, CancellationToken cancellationToken)
		{
			await WorldMapCameraController.Instance.CenterOnPoint(centerPoint, m_newPointAnimation.CenterPointTween.Duration)
				.SetEase(m_newPointAnimation.CenterPointTween.Ease).WaitForCompletion(cancellationToken, false);

			int count = pointList.Count;
			for (int i = 0; i < count; i++)
			{
				var point = pointList[i];
				point.Data.WasShown = true;
				point.ShowInstant();
							
				//if we're cancelling here, do not play the posteevent
				//in the case that the animation is cancelled while playing
				if (!cancellationToken.IsCancellationRequested)
				{
					UISoundManager.Instance.PostEvent(m_newPOIAppearSound);
				}
							
				//animate alpha
				await DOTween.To(() => point.Alpha, v => point.Alpha = v, 1f, m_newPointAnimation.RevealTween.Duration)
					.SetEase(m_newPointAnimation.RevealTween.Ease)
					.WaitForCompletion(cancellationToken);
			}
		}
		
		/// <summary>
		/// Extra UI events cast to UIEventMask; each value is a separate bit (1 &lt;&lt; 20 is
		/// 1048576), so they can be combined in a mask.
		/// </summary>
		private enum WorldMapEvent
		{
			Dilemma = 1 << 20,
			CloseScreen = 1 << 21,
			OpenScreen = 1 << 22,
		}
	}
}
