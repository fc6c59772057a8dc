/*
 * Shows a minimap marker for every merchant that is currently selling, keyed by a Transform. On
 * enable it scans the merchant entities and keeps those that have a Unity instance whose
 * VisitorLogic holds a merchant that is selling. Afterwards, start-selling and stop-selling events
 * add and remove markers. On disable it unsubscribes and clears every marker.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Visitor;
using UnityEngine;
using Unity.Collections;
using Unity.Entities;
using Game.General.Scripts.Player;

namespace Oblelin.Game.UI
{
    public class MinimapMerchantUI : MinimapMarkerDrawer<Transform, UIWidget>
    {
        protected override Vector3 GetTargetPosition(Transform target)
        {
            return target.position;
        }

        /// <summary>
        /// Unity's overloaded == treats a destroyed Transform as null, so markers for destroyed
        /// objects fail this check.
        /// </summary>
        protected override bool IsValid(Transform target)
        {
            return base.IsValid(target) && target != null;
        }

        private void OnEnable()
        {
            // The temporary entity array is disposed when OnEnable returns.
            using var merchants = VisitorHelper.Merchants.ToEntityArray(Allocator.TempJob);

            foreach (var entity in merchants)
            {
                // Entities without a Unity instance have no Transform to place a marker on, so
                // they are skipped.
                if (!ECS.HasObject<UnityInstanceComponent>(entity))
                    continue;

                var instance = ECS.GetObject<UnityInstanceComponent>(entity).Instance;
                var visitorLogic = instance.GetComponent<VisitorLogic>();

                // Visitors whose dual interaction is not a merchant are skipped.
                if (!(visitorLogic.DualInteractionLogic is MerchantDualInteractionLogic merchant))
                    continue;

                if (!merchant.IsCurrentlySelling())
                    continue;

                AddMarker(instance.transform);
            }

            // Listeners are added only after the scan, so merchants found by the scan get their
            // markers directly rather than through events.
            EventBus.AddListener<MerchantDualInteractionLogic>(MerchantEvents.ON_MERCHANT_START_SELLING, OnMerchantStartSelling);
            EventBus.AddListener<MerchantDualInteractionLogic>(MerchantEvents.ON_MERCHANT_STOP_SELLING, OnMerchantStopSelling);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<MerchantDualInteractionLogic>(MerchantEvents.ON_MERCHANT_START_SELLING, OnMerchantStartSelling);
            EventBus.RemoveListener<MerchantDualInteractionLogic>(MerchantEvents.ON_MERCHANT_STOP_SELLING, OnMerchantStopSelling);

            Clear();
        }

        private void OnMerchantStartSelling(MerchantDualInteractionLogic merchant)
        {
            AddMarker(merchant.transform);
        }

        private void OnMerchantStopSelling(MerchantDualInteractionLogic merchant)
        {
            // Removal looks up the marker by the merchant's transform, so it must be the same
            // Transform that was used to add the marker.
            RemoveMarker(merchant.transform);
        }
    }
}
