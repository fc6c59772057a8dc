using System;
using System.Linq;
    using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Achievements;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Item;
    using Oblelin.Game.WorldMap;
using Game.Combat.Missions;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Oblelin.Game.UI.WorldMap
{
    /// <summary>
    /// UI shown in the WorldMap when a POI is hovered. Shows the information of said POI.
    /// </summary>
    public class PointOfInterestInfoLogic : UIWidget, IUICustomEventProvider, ISetupable<PointOfInterestData>
    {
        private enum CustomUIEvent
        {
            IsStatic = UIEventMask.ElementOption3,
            Complete = UIEventMask.ElementOption4
        }
        
        [SerializeField] private TextTarget m_pointOfInterestName;
        [SerializeField] private TextTarget m_pointOfInterestType;
        [SerializeField] private TextTarget m_pointOfInterestLifetime;
        [SerializeField] private UIWidget m_pointOfInterestLifetimeWidget;
        [SerializeField] private TextTarget m_pointOfInterestMissionType;
        [SerializeField] private Image m_overviewImage;
        [SerializeField] private TextTarget m_continent;
        [SerializeField] private TextTarget m_biome;
        [SerializeField] private TextTarget m_region;
        [SerializeField] private TextTarget m_pointOfInterestDescription;
        [SerializeField] private DungeonLevelSelectorUI m_dungeonLevelSelector;
        [SerializeField] private DataList<ItemQuantity, DataReceiver<ItemQuantity>> m_rewardList;
        [SerializeField] private MissionInfoUI m_missionInfo;
        [SerializeField] private float m_centerOnPointSpeed = 70f;

        [SerializeField] private DataReceiver<PointOfInterestData>[] m_views;

        /// <summary>
        /// Point of Interest we are displaying
        /// </summary>
        private PointOfInterestData m_data;
        System.Type IUICustomEventProvider.AdditionalEvents => typeof(CustomUIEvent);

        public void Setup(PointOfInterestData data)
        {
            m_data = data;

            //this ui can be shown from the worldmap or from the globemap. we are using the static data to get the basic data for the POIs because the dynamic one its empty on the globemap
            PointOfInterestConfig poi = m_data.Config;

            // Each extra view gets the same point data before the shared fields are filled.
            m_views.Setup(data);
            
            m_pointOfInterestName.Set(poi.LocalizedName);
            m_pointOfInterestType.Set(poi.Type.GetLocalizationTerm());
            m_continent.Set(poi.Continent.Name);
            m_region.Set(poi.Zone.Name);
            m_biome.Set(poi.Zone.Biome.GetLocalizedName());
            m_pointOfInterestLifetime.Set(m_data.Lifetime);
            
            // Check the lifetime is not empty
            if (m_pointOfInterestLifetimeWidget != null)
            {
                // A lifetime of zero or less hides the lifetime widget; the widget is optional,
                // hence the null check.
                m_pointOfInterestLifetimeWidget.SetVisibility(m_data.Lifetime > 0);
            }

            m_overviewImage.sprite = poi.OverviewImage;
            
            // Update the missions
            m_missionInfo?.SetVisibility(poi is MissionPoIConfig);

            //set the description
            m_pointOfInterestDescription.Set(poi.Description);

            PointOfInterestType type = poi.Type;
            var missionCompleted = false;
            switch (poi)
            {
                case MissionPoIConfig missionPoI:
                    // Progress is read from the game's mission state, because the config only
                    // holds static data.
                    MissionData missionData = Singleton<GameData>.Instance.MissionState.GetMissionData(missionPoI.Mission);

                    //a Mission POI will have the mission type and target on the UI
                    m_missionInfo?.Setup(missionPoI.Mission);
                    //shows the rewards of the mission on the UI
                    if (m_rewardList.IsValid())
                    {
                        // Clearing the override sets mission rewards up the default way, undoing
                        // any override left by a resource point shown before.
                        m_rewardList.SetSetupOverride(null);
                        m_rewardList.Set(missionData.Config.MissionRewards);
                    }
                    m_pointOfInterestMissionType.Set(missionPoI.Mission.Type.GetLocalizationTerm());
                    missionCompleted = missionData.MissionStatus == MissionStatus.Complete;
                    break;
                
                //resource collect poi's will have a reward, we are going to display it like we are inside a mission
                case ResourceCollectPOIConfig _:
                    //shows the rewards of the resource colecction poi on the UI
                    if (m_rewardList.IsValid())
                    {
                        // Reward items without a config are logged and skipped; the rest also set
                        // the ConcealableUI, when present, from IsEquipment.
                        m_rewardList.SetSetupOverride((view, e) =>
                        {
                            if (e.Config == null)
                            {
                                Debug.LogError("Trying to set null item", this);
                                return;
                            }
                            view.Setup(e);
                            view.GetComponentInChildren<ConcealableUI>()?.Set(e.IsEquipment);
                        });
                        // This cast holds only if a resource collect point's MissionData is a
                        // ResourceCollectData.
                        m_rewardList.Set(((ResourceCollectData)m_data.MissionData).Rewards);
                    }
                    
                    break;
            }
            
            // The position is static in the world map!
            m_dispatcher.Dispatch(CustomUIEvent.Complete, missionCompleted);
            m_dispatcher.Dispatch(CustomUIEvent.IsStatic, poi.IsStatic);
            m_dispatcher.SetState(type);
        }

        public void OnStartPressed()
        {
            PointOfInterestData poi = m_data;
            
            // The start is refused on any screen other than the world map.
            if (MonoSingleton<Engine.UI.UIManager>.Instance.CurrentScreen is not WorldMapUI worldMap)
            {
                Debug.LogError("Starting PoI only works in world map");
                return;
            }

            worldMap.StartPoI(poi);
        }

        public void OnBackToPoIPressed()
        {
            // The camera moves towards the stored point at the serialized speed, 70 by default.
            MonoSingleton<Game.WorldMap.WorldMapCameraController>.Instance.CenterOnPoint(m_data.Position, m_centerOnPointSpeed);
        }

        public void OnLoadoutButtonPressed()
        {
            UIManager uiManager = MonoSingleton<UIManager>.Instance;
            // The loadout opens only when the UI manager is idle and the world map is on top, so
            // repeated presses during a transition are ignored.
            if (!uiManager.IsBusy && uiManager.CurrentScreen is WorldMapUI)
            {
                // DontHide keeps the world map under the overview screen, which opens on the
                // loadout tab for the player entity.
                MonoSingleton<UIManager>.Instance.Push<OverviewMainUI>(TransitionType.DontHide, overviewMainUI =>
                {
                    overviewMainUI.Setup(Singleton<GameData>.Instance.PlayerEntity, OverviewMainUI.TabIndex.Loadout);
                });
            }
        }
    }
}
