/*
 * Gives a player character its drone. It spawns the drone from the character config's prefab,
 * registers the drone's movement with the collision resolver on the same GameObject, and wires the
 * drone to the character and its ECS entity. Lookup tables map the character logic's hash code to
 * the resolver and the character entity to the drone, and both entries are removed on destroy. The
 * drone's weapon is loaded from the entity's DroneWeaponComponent at start and again each time the
 * game enters combat.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Game.Character.Scripts;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Drone;
using General.DataStructures;
using UnityEngine;

namespace Game.General.Scripts.Player
{
    [RequireComponent(typeof(PlayerCharacterLogic))]
    [RequireComponent(typeof(DronesResolveCollisionLogic))]
    public class DroneComponent : MonoBehaviour
    {
        [SerializeField] PlayerCharacterLogic m_characterLogic;
        public DroneLogic DroneLogic { get; private set; }
        public DronesResolveCollisionLogic DronesResolveCollisionLogic { get; private set; }

        void Awake()
        {
            DroneLogic = CreateDrone();

            DronesResolveCollisionLogic = GetComponent<DronesResolveCollisionLogic>();
            DronesResolveCollisionLogic.Add(DroneLogic.MovementLogic);

            // The key is the character logic's hash code, so the removal in OnDestroy must use the
            // same object.
            Map<int, DronesResolveCollisionLogic>.Add(m_characterLogic.GetHashCode(), DronesResolveCollisionLogic);
        }

        void Start()
        {
            // The drone follows the character's drone weapon container rather than the character
            // itself.
            DroneLogic.FollowTarget = m_characterLogic.WeaponLogic.Containers[HumanoidWeaponLogic.DRONE_CONTAINER_ID];
            DroneLogic.ThreatSource = m_characterLogic.ThreatSource;
            DroneLogic.PlayerSettingsConfig = m_characterLogic.Config.SettingsConfig;
            DroneLogic.Owner = m_characterLogic;
            DroneLogic.Init();
            Reload();
            
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            Map<Unity.Entities.Entity, DroneLogic>.Add(m_characterLogic.CharacterEntity, DroneLogic);
        }

        private void OnDestroy()
        {
            // The drone is a separately instantiated object, so it is destroyed along with this
            // component.
            if(DroneLogic != null)
                Destroy(DroneLogic.gameObject);
            
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChange);
            Map<int, DronesResolveCollisionLogic>.Remove(m_characterLogic.GetHashCode());
            Map<Unity.Entities.Entity, DroneLogic>.Remove(m_characterLogic.CharacterEntity);
        }

        void OnGameStateChange(GameStateChangeData changeData)
        {
            // Only entering combat reloads the weapon, so the drone's weapon matches the entity's
            // current DroneWeaponComponent each time combat begins.
            if(changeData.AfterState != GameState.Combat)
                return;
            
            Reload();
        }

        void Reload()
        {
            var droneWeaponComponent = ECS.Get<DroneWeaponComponent>(m_characterLogic.CharacterEntity);
            DroneLogic.SetupWeapon(droneWeaponComponent);
        }
        
        DroneLogic CreateDrone()
        {
            var config = m_characterLogic.Config;
            var drone = Instantiate(config.DroneConfig.Prefab);
            drone.DroneConfig = config.DroneConfig;
            
            return drone;
        }
    }
}
