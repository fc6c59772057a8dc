/*
 * Component added at runtime that deals its Damages to Receiver Count times and then removes
 * itself. Its properties must be set before Start runs, since Start launches the ticking.
 */
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using System.Collections;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class DamageOverTimeDealer : DamageDealer, IEffectDamageDealer
    {
        public float Duration { get; set; }

        public int Count { get; set; }


        public DamageReceiver Receiver { get; set; }

        public DamageStats DamageStats { get; set; }

        public BaseCharacterLogic Owner { get; set; }


        private void Start()
        {
            StartCoroutine(Damaging());
        }

        private IEnumerator Damaging()
        {
            // Ticks are evenly spaced and the first one is immediate: Duration 3 and Count 3 deal
            // damage at 0, 1 and 2 seconds, and the component is destroyed at 3 seconds.
            float deltaTime = Duration / Count;
            for (int i = 0; i < Count; i++)
            {
                DealTo(Receiver, DamageStats, Owner);
                yield return new WaitForSeconds(deltaTime);
            }

            Destroy(this);
        }

        public override void DealTo(Vector3 position, DamageStats stats, BaseCharacterLogic owner)
        {
        }

        public override void DealTo(Collider collider, DamageStats stats, BaseCharacterLogic owner)
        {
        }

        public override void DealTo(Collision collision, DamageStats stats, BaseCharacterLogic owner)
        {
        }

        public override void DealTo(RaycastHit hit, DamageStats stats, BaseCharacterLogic owner)
        {
        }
    }
}
