/*
 * Shows one production queue slot: whether it is empty, whether its first production can be
 * harvested by hand, the stamina cost of collecting it, and the data of its first production.
 * Harvest and CancelProduction act through ProductionHelper and then refresh the view after a
 * short coroutine delay. A stamina change event also triggers a refresh while data is bound. The
 * event listener is added when data is set and removed when it is released, so each binding
 * registers it once.
 */
using System.Collections;
using System.Threading;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class FarmingSlotUI : ViewDispatcher<ProductionViewData.Queue>, IUIBuiltinEventProvider, IUIEnumEventProvider<FarmingSlotUI.State>
    {
        [SerializeField] private UIEventDispatcher m_dispatcher = null;

        [SerializeField] private DataReceiver<ProductionViewData> m_slotProduction = null;
        [SerializeField] private NumberTarget m_harvestStaminaCost = default;

        public UIEvent BuiltInEvents => UIEvent.IsEmpty;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        [System.Flags]
        public enum State
        {
            CanHarvest = 0x1,
        }
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            base.Refresh(process, instant, cancellationToken);

            var firstInQueue = Data.FirstInQueue;

            bool isSlotEmpty = firstInQueue == null;

            m_dispatcher.Dispatch(UIEvent.IsEmpty, isSlotEmpty, instant, cancellationToken);
            // The empty check comes first, so FirstInQueue is never dereferenced when the slot is
            // empty, and an empty slot never reports CanHarvest.
            m_dispatcher.DispatchFlag(State.CanHarvest, !isSlotEmpty && ProductionHelper.CanManuallyCollect(Data.FirstInQueue.Entity), instant, cancellationToken);

            if (!isSlotEmpty)
            {
                m_harvestStaminaCost.Set((float)ProductionHelper.GetCollectCost(Data.Productions[0].Entity));
            }

            // With no productions the production receiver is cleared. Otherwise it shows only the
            // first entry.
            if (Data.Productions.Count == 0)
            {
                m_slotProduction.Clear(instant, process);
            }
            else
            {
                m_slotProduction.Setup(Data.Productions[0]);
            }
        }

        protected override void OnDataSet(ProductionViewData.Queue data)
        {
            base.OnDataSet(data);
            EventBus.AddListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnStaminaChanged);
        }

        protected override void OnDataRelease(ProductionViewData.Queue data)
        {
            base.OnDataRelease(data);
            EventBus.RemoveListener<ActionPointEvent.EventData>(ActionPointEvent.ON_CHANGED, OnStaminaChanged);
        }

        /// <summary>
        /// Refreshes the bound queue data without animation whenever action points change, so the
        /// harvest state and cost are evaluated again.
        /// </summary>
        private void OnStaminaChanged(ActionPointEvent.EventData evtData)
        {
            Data.Update(AnimationFactory.None, false);
        }

        public void Harvest()
        {
            // Harvesting needs at least one production whose entity still exists in the ECS and
            // that passes the manual collection check. If either fails, nothing happens.
            if (Data.Productions.Count > 0 && ECS.Exists(Data.Productions[0].Entity))
            {
                if (ProductionHelper.CanManuallyCollect(Data.Productions[0].Entity))
                {
                    ProductionHelper.ManualCollection(Data.Productions[0].Entity);
                    StartCoroutine(DelayUpdate());
                }
            }
        }

        public void CancelProduction()
        {
            var firstInQueue = Data.FirstInQueue;

            if (firstInQueue != null)
            {
                ProductionHelper.CancelProduction(firstInQueue.Entity);
                StartCoroutine(DelayUpdate());
            }
        }

        /// <summary>
        /// Yields four times before refreshing, so the refresh runs a few frames after the
        /// collection or cancellation call rather than in the same frame.
        /// </summary>
        IEnumerator DelayUpdate()
        {
            yield return new YieldInstruction();
            yield return new YieldInstruction();
            yield return new YieldInstruction();
            yield return new YieldInstruction();
            Data.Update(AnimationFactory.None, false);
        }
    }
}
