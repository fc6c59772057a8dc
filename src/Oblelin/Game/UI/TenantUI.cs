/*
 * A row for one dormitory room entity, held as Data. Refresh shows the bed price and, when a
 * tenant lives there, the tenant's portrait and name. It also reports occupancy to the event
 * dispatcher as a custom event. The row refreshes itself when the event bus announces a visitor
 * moving into this room, and it builds a BedInfo for its tooltip on demand.
 */
using Unity.Entities;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.UI;
using Oblelin.Engine.UI;
using Oblelin.Game.Visitor;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using System.Threading;

namespace Oblelin.Game.UI
{
    public class TenantUI : EntityViewUI, IUICustomEventProvider
    {
        /// <summary>
        /// A snapshot handed to TenantTooltip, holding the row's number, the tenant's data and the
        /// tenant entity.
        /// </summary>
        public struct BedInfo
        {
            public int BedNumber;
            public VisitorDataPack TenantData;
            public Entity TenantEntity;
        }

        /// <summary>
        /// Maps occupancy onto the dispatcher's first custom event slot; the mapping is exposed
        /// through AdditionalEvents.
        /// </summary>
        private enum State
        {
            HasTenant = UIEventMask.Custom1
        }

#pragma warning disable CS0649

        [SerializeField]
        private UIEventDispatcher m_dispatcher = default;

        [SerializeField]
        private Image m_tenantImg = default;

        [SerializeField]
        private IntegerTextTarget m_bedPriceText = default;

        [SerializeField]
        private TextTarget m_tenantNameText = default;

        [SerializeField]
        private IntegerTextTarget m_indexText = default;

        [SerializeField]
        private TooltipElement m_tenantTooltipElement;

#pragma warning restore CS0649

        private static System.Type _additionalEvents = typeof(State);

        private int m_index;

        public System.Type AdditionalEvents => _additionalEvents;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken = default)
        {
            // The price is computed from the room's parent building and the room itself, then
            // truncated to an int for display.
            int price = (int)EconomyUtils.GetLivingPrice(ECS.Get<Parent>(Data).Value, Data);
            m_bedPriceText.SetInstant(price);

            bool hasTenant = ECS.Has<TenantComponent>(Data);
            // The occupancy event is sent on every refresh, true or false, so the visuals also
            // reset when a room empties.
            m_dispatcher.Dispatch((UIEventMask)State.HasTenant, hasTenant, instant);
            if (hasTenant)
            {
                TenantComponent tenant = ECS.Get<TenantComponent>(Data);
                m_tenantImg.sprite = CharacterPortraitManager.Instance.GetPortrait(tenant.Tenant);

                VisitorDataPack visitorData = BaseNpcDataManager.Instance.GetVisitorData(tenant.Tenant);
                m_tenantNameText.Set(visitorData.Name);
            }
        }

        /// <summary>
        /// Resets the row to a price of zero and no tenant. DormitoryUI calls this for every row
        /// before filling them.
        /// </summary>
        public void SetupEmpty()
        {
            m_bedPriceText.Set(0, AnimationFactory.None, instant: true);
            m_dispatcher.Dispatch((UIEventMask)State.HasTenant, false);
        }

        /// <summary>
        /// The stored number is the one shown, 1-based when DormitoryUI sets it, and it is reused
        /// as the tooltip's bed number.
        /// </summary>
        public void SetIndex(int index)
        {
            m_index = index;
            m_indexText.Set(m_index, AnimationFactory.None, instant: true);
        }

        private void OnVisitorAssign(Entity visitor)
        {
            // Only a visitor whose living room is this row's room triggers an instant refresh.
            if (ECS.Has<LivingComponent>(visitor))
            {
                if (ECS.Get<LivingComponent>(visitor).LivingAtRoom == Data)
                {
                    Refresh(AnimationFactory.None, true);
                }
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            EventBus.AddListener<Entity>(VisitorEvents.FOUND_HOUSE, OnVisitorAssign);
            // The listener and tooltip binder are set on enable and cleared on disable, so a
            // disabled row neither refreshes nor binds its tooltip.
            m_tenantTooltipElement.SetBinder(SetupTooltipElement);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            EventBus.RemoveListener<Entity>(VisitorEvents.FOUND_HOUSE, OnVisitorAssign);
            m_tenantTooltipElement.SetBinder(null);
        }

        private void SetupTooltipElement(GameObject tooltipObject)
        {
            // With no valid room or no tenant, the tooltip object is left unset.
            if (IsValid(Data) && ECS.Has<TenantComponent>(Data))
            {
                var tenant = ECS.Get<TenantComponent>(Data);
                VisitorDataPack visitorData = BaseNpcDataManager.Instance.GetVisitorData(tenant.Tenant);
                tooltipObject.ISetup(new BedInfo()
                {
                    BedNumber = m_index,
                    TenantData = visitorData,
                    TenantEntity = tenant.Tenant
                });
            }
        }
    }
}
