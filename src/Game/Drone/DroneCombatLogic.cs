/*
 * Chooses a combat target and drives the drone's weapon input. SearchTargets picks the living
 * threatened entry with the lowest health inside Config.ShootRange. CanAttack checks that this
 * target lies in a narrow horizontal cone ahead, and OnUpdate presses or releases primary fire.
 * Config, ThreatSource and WeaponLogic must be assigned before these are called.
 */
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Game.Drone
{
    public class DroneCombatLogic : MonoBehaviour
    {
        private const float SHOOT_ANGLE = 10f;

        public DroneCombatConfig Config { private get; set; }

        public DroneWeaponLogic WeaponLogic { private get; set; }

        public ThreatSource ThreatSource { private get; set; }

        public BaseDamageable AimTarget { get; private set; }

        [SerializeField] private Transform shootPoint;

        public bool CanAttack()
        {
            if (AimTarget == null) return false;
            var toTarget = AimTarget.transform.position - transform.position;
            // Height difference is dropped, so only the horizontal bearing counts toward the
            // angle.
            toTarget.y = 0;
            float angle = Vector3.Angle(transform.forward, toTarget);
            return angle < SHOOT_ANGLE;
        }
        
        public bool OnUpdate(bool attack)
        {
            if (attack) WeaponLogic.InputUpdate(new WeaponInputData {IsPrimary = true});
            else WeaponLogic.InputUpdate(WeaponInputData.EMPTY);
            return false;
        }

        public bool SearchTargets()
        {
            AimTarget = null;
            float minHealth = float.MaxValue;
            for (int i = 0; i < ThreatSource.Threateneds.Count; i++)
            {
                var ai = ThreatSource.Threateneds[i];
                // The strict less-than means that on equal health the earlier entry in the list
                // keeps the target.
                if (Vector3.Distance(transform.position, ai.transform.position) < Config.ShootRange &&
                    !ai.Damageable.IsDead && ai.Damageable.Health < minHealth)
                {
                    AimTarget = ai.Damageable;
                    minHealth = ai.Damageable.Health;
                }
            }

            return AimTarget != null;
        }
    }
}
