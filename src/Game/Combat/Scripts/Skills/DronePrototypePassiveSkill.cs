/*
 * Passive skill that spawns drones when initialized, one per configured drone config, each placed
 * at the owner. Spring drones are given the owner's threat source, damage handler source and
 * masks. Every drone is then activated and its movement registered with the owner's collision
 * resolver. Destroy unregisters and destroys each spawned drone. The resolver and threat source
 * come from maps keyed by the owner's hash code.
 */
using System.Collections.Generic;
using General.DataStructures;
using Game.Combat.Scripts.Skills.Base;
using Game.Drone;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    public class DronePrototypePassiveSkill : BasePassiveSkill<DronePrototypePassiveSkillConfig>
    {
        private DronesResolveCollisionLogic m_dronesResolveCollisionLogic;
        private List<BaseSpringDroneLogic> m_drone = new List<BaseSpringDroneLogic>();
        
        public DronePrototypePassiveSkill(DronePrototypePassiveSkillConfig config) : base(config)
        {
        }

        public override void Init()
        {
            base.Init();

            m_dronesResolveCollisionLogic = Map<int, DronesResolveCollisionLogic>.Get(Owner.Value.GetHashCode());
            var ownerTransform = Owner.Value.transform;
            var threatSource = Map<int, Oblelin.Game.AI.ThreatSource>.Get(Owner.Value.GetHashCode());
            foreach (var config in Config.DroneConfig)
            {
                var drone = config.Create();
                drone.Owner = Owner;
                if (drone is SpringDroneLogic springDroneLogic)
                {
                    springDroneLogic.ThreatSource = threatSource;
                    // Passed as a delegate, so each drone asks the owner for a damage handler
                    // whenever it needs one instead of holding one fixed at spawn.
                    springDroneLogic.GetDamageHandler = GetDamageHandler;
                    springDroneLogic.LayerMask = LayerMask;
                    springDroneLogic.TargetMask = TargetMask;
                }
                
                drone.SetPosition(ownerTransform.position);
                drone.Init();
                drone.Activate();
                // The list is the only record of spawned drones and is what Destroy walks to
                // remove them.
                m_drone.Add(drone);
                // Registered with the owner's shared resolver. Destroy removes this same movement
                // logic before destroying the drone.
                m_dronesResolveCollisionLogic.Add(drone.DroneMovementLogic);
            }
        }

        private Combat.Scripts.Weapons_New.DamageHandler GetDamageHandler() => Owner.Value.GetDamageHandler();

        public override bool Execute()
        {
            return false;
        }

        public override void Destroy()
        {
            foreach (var drone in m_drone)
            {
                m_dronesResolveCollisionLogic.Remove(drone.DroneMovementLogic);
                Object.Destroy(drone.gameObject);
            }
        }
    }
}
