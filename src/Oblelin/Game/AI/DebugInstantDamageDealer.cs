/*
 * Damage dealer that turns a collider, or the collider of a collision, into a registered
 * DamageReceiver. It checks targeting and hands the receiver to the base DealTo, which applies
 * each attached damage. Position and raycast hits are ignored.
 */
using General.DataStructures;
using Game.AI.Scripts;
using Game.General.Scripts.Player.Base;
using System;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class DebugInstantDamageDealer : DamageDealer
    {
        public override void DealTo(Vector3 position, DamageStats stats, BaseCharacterLogic owner)
        {
        }

        public override void DealTo(Collider collider, DamageStats stats, BaseCharacterLogic owner)
        {
            // Receivers register their collider in this map while enabled, so disabled receivers
            // and colliders without a receiver are skipped.
            if (!Map<Collider, DamageReceiver>.Contains(collider))
            {
                return;
            }

            DamageReceiver receiver = Map<Collider, DamageReceiver>.Get(collider);
            var recieverBitMask = receiver.TargetMask;

            // The hit only goes ahead when this dealer's mask contains the receiver's mask.
            if (!TargetMask.Contains(recieverBitMask))
            {
                return;
            }

            DealTo(receiver, stats, owner);
        }

        public override void DealTo(Collision collision, DamageStats stats, BaseCharacterLogic owner)
        {
            Collider collider = collision.collider;

            if (!Map<Collider, DamageReceiver>.Contains(collider))
            {
                return;
            }

            DamageReceiver receiver = Map<Collider, DamageReceiver>.Get(collider);
            var recieverBitMask = receiver.TargetMask;

            if (!TargetMask.Contains(recieverBitMask))
            {
                return;
            }

            DealTo(receiver, stats, owner);
        }

        public override void DealTo(RaycastHit hit, DamageStats stats, BaseCharacterLogic owner)
        {
        }
    }
}
