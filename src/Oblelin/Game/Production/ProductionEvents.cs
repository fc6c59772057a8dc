/*
 * Declares the EventBus keys for the production system and the payload classes for production
 * lifecycle events. Every payload derives from Event, which carries the module entity and the
 * production entity; subclasses add a config, before/after counts or a from/to pair.
 * BroadcastProductionEvent fans one payload out to two channels: ON_CHANGED for every event, then
 * the channel that matches the payload's runtime type.
 */
using Oblelin.Engine.Events;
using Oblelin.Game;
using Oblelin.Game.Item;
using Unity.Entities;

namespace Oblelin.Game.Production
{
    public class ProductionEvents
    {
        public static readonly EventBusEvent<Event> ON_CHANGED
            = new EventBusEvent<Event>();
        public static readonly EventBusEvent<AddEvent> ON_ADDED
            = new EventBusEvent<AddEvent>();
        public static readonly EventBusEvent<StartEvent> ON_STARTED
            = new EventBusEvent<StartEvent>();
        public static readonly EventBusEvent<CompleteEvent> ON_COMPLETE
            = new EventBusEvent<CompleteEvent>();
        public static readonly EventBusEvent<CanceledEvent> ON_CANCELED
            = new EventBusEvent<CanceledEvent>();
        public static readonly EventBusEvent<CountChangedEvent> ON_COUNT_CHANGED
            = new EventBusEvent<CountChangedEvent>();
        public static readonly EventBusEvent<ProgressChangedEvent> ON_PROGRESS_CHANGED
            = new EventBusEvent<ProgressChangedEvent>();
        public static readonly EventBusEvent<ReorderEvent> ON_REORDER
            = new EventBusEvent<ReorderEvent>();
        public static readonly EventBusEvent<Entity> DISABLE
            = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<Entity> REENABLE
            = new EventBusEvent<Entity>();
        /// <summary>
        /// The payload is the target entity and a point amount. ProductionDepositSystem listens
        /// here with a named tuple of the same shape and stores the amount on that entity for its
        /// next update.
        /// </summary>
        public static readonly EventBusEvent<(Entity, int)> ADD_PRODUCTION_POINTS
            = new EventBusEvent<(Entity, int)>();
        public static readonly EventBusEvent<ItemQuantity> PRODUCTION_ITEM_ADD
            = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<ItemQuantity> PRODUCTION_ITEM_CONSUME
            = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<ItemQuantity> PRODUCTION_ITEM_RETURN
            = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<ItemQuantity> ON_CRAFTED
            = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<ItemQuantity> PRODUCTION_QUEUE_COMPLETE
            = new EventBusEvent<ItemQuantity>();
        public static readonly EventBusEvent<ProductionConfig> PRODUCTION_UNLOCKED
            = new EventBusEvent<ProductionConfig>();
        public static readonly EventBusEvent<Entity> CLONING_CHARGE_CHANGED
            = new EventBusEvent<Entity>();
        public static readonly EventBusEvent<Entity> MODULE_DEPOSIT_USED
            = new EventBusEvent<Entity>();

        /// <summary>
        /// Base payload for the lifecycle channels. Its fields are readonly and set only in the
        /// constructor, so listeners cannot reassign them on a shared instance.
        /// </summary>
        public class Event
        {
            public readonly Entity Module;
            public readonly Entity Production;

            public Event(Entity module, Entity production)
            {
                Module = module;
                Production = production;
            }
        }

        public class AddEvent : Event
        {
            public readonly ProductionConfig Config;

            public AddEvent(Entity module, Entity production, ProductionConfig config)
                : base(module, production)
            {
                Config = config;
            }
        }

        public class StartEvent : Event
        {
            public StartEvent(Entity module, Entity production)
                : base(module, production)
            {
            }
        }

        public class CompleteEvent : Event
        {
            public CompleteEvent(Entity module, Entity production)
                : base(module, production)
            {
            }
        }

        public class CanceledEvent : Event
        {
            public CanceledEvent(Entity module, Entity production)
                : base(module, production)
            {
            }
        }

        /// <summary>
        /// Listeners can derive the change as After minus Before; for example, Before 2 and After 5
        /// give +3.
        /// </summary>
        public class CountChangedEvent : Event
        {
            public readonly int Before;
            public readonly int After;

            public CountChangedEvent(Entity module, Entity production, int before, int after)
                : base(module, production)
            {
                Before = before;
                After = after;
            }
        }

        public class ProgressChangedEvent : Event
        {
            public ProgressChangedEvent(Entity module, Entity production)
                : base(module, production)
            {
            }
        }

        /// <summary>
        /// Stores From and To exactly as passed, alongside the module and production.
        /// </summary>
        public class ReorderEvent : Event
        {
            public readonly int From;
            public readonly int To;

            public ReorderEvent(Entity module, Entity production, int from, int to) : base(module, production)
            {
                From = from;
                To = to;
            }
        }

        /// <summary>
        /// ON_CHANGED is always broadcast first, so a general listener sees each event before the
        /// type-specific listeners do. Every Broadcast call passes the module as its third
        /// argument.
        /// </summary>
        public static void BroadcastProductionEvent(Entity module, Event evt)
        {
            EventBus.Broadcast(ON_CHANGED, evt, module);

            // Matches on runtime type. Each listed subclass derives directly from Event, so at
            // most one case applies. A plain Event, or any type not listed here, reaches only
            // ON_CHANGED.
            switch (evt)
            {
                case AddEvent addEvent:
                    EventBus.Broadcast(ON_ADDED, addEvent, module);
                    break;

                case StartEvent startedEvent:
                    EventBus.Broadcast(ON_STARTED, startedEvent, module);
                    break;

                case CompleteEvent completeEvent:
                    EventBus.Broadcast(ON_COMPLETE, completeEvent, module);
                    break;

                case CanceledEvent canceledEvent:
                    EventBus.Broadcast(ON_CANCELED, canceledEvent, module);
                    break;

                case CountChangedEvent countChangedEvent:
                    EventBus.Broadcast(ON_COUNT_CHANGED, countChangedEvent, module);
                    break;

                case ProgressChangedEvent progressChangedEvent:
                    EventBus.Broadcast(ON_PROGRESS_CHANGED, progressChangedEvent, module);
                    break;

                case ReorderEvent reorderEvent:
                    EventBus.Broadcast(ON_REORDER, reorderEvent, module);
                    break;
            }
        }
    }
}
