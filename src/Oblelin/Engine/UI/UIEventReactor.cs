/*
 * Maps UI events from a UIEventDispatcher to one of a list of configured states and applies that
 * state. On enable, the reactor finds the dispatcher and registers the combined event mask of all
 * states plus the type ids they add. It then instantly applies the state that matches the
 * dispatcher's current state. Each later ReceiveEvent picks the first valid state, or the default
 * when none match, and calls Apply only when the choice changed or the event is instant. The
 * two-argument variant adds a serialized target component, looked up on the same GameObject before
 * the base enable runs if it is missing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Sirenix.Serialization;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    [DefaultExecutionOrder(40)]
    public abstract class UIEventReactor<TData> : UIEventReactorBase, IUIEventListener where TData : ReactorData
    {
        [SerializeField]
        protected TData m_defaultValue;

        [SerializeField, PreviouslySerializedAs( "m_stateHandles" )]
        protected TData[] m_states;

        /// <summary>
        /// Default value returned when no state is valid.
        /// </summary>
        protected TData DefaultValue => m_defaultValue;


        /// <summary>
        /// Returns the index for the first state valid for the event data passed.
        /// </summary>
        /// <param name="evtData">The event data to base the index decision off of.</param>
        /// <returns>The index of the first state that is valid given the event data.</returns>
        public int GetStateIndexForEvent( UIEventData evtData )
        {
            // The first match wins, so the order of m_states sets priority, and -1 means no state
            // matched. A null m_states throws here; IsValid reports that case.
            var length = m_states.Length;
            for ( var i = 0; i < length; i++ )
            {
                if ( m_states[i].IsValidForEvent( evtData ) )
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Returns the state data that is valid for the event passed.
        /// </summary>
        /// <param name="evtData">The event data to base the data decision off of.</param>
        /// <returns>The first state that is valid given the event data.</returns>
        protected TData GetDataForEvent( UIEventData evtData )
        {
            var index = GetStateIndexForEvent( evtData );
            if ( index < 0 )
                return m_defaultValue;

            return m_states[index];
        }

        /// <summary>
        /// Apply the state.
        /// </summary>
        protected abstract void Apply( TData data, bool instant, IAnimationProcess process, CancellationToken cancellationToken );

#region Unity messages

        /// <summary>
        /// Index of the last applied state, or -1 for the default. ReceiveEvent uses it to skip
        /// reapplying the same state.
        /// </summary>
        private int m_previous = -1;


        protected virtual void OnEnable()
        {
            if ( m_dispatcher == null )
            {
                m_dispatcher = GetComponent<UIEventDispatcher>();
                if ( m_dispatcher == null )
                {
                    Debug.LogError( $"No dispatcher found for {gameObject.name}.", this );
                    return;
                }
            }

            // ORing every state's mask lets a single Register call cover all events the states
            // care about.
            var mask = UIEvent.None;
            // The set is static, so one instance is shared by all reactors with the same TData. It
            // is cleared, filled and read only within this method, so it serves as scratch space.
            m_registeredTypes.Clear();

            foreach ( var state in m_states )
            {
                mask |= state.GetEventMask();
                state.AddTypes( m_registeredTypes );
            }

            m_dispatcher.Register( this, (UIEventMask)mask );
            foreach ( var typeIndex in m_registeredTypes )
            {
                m_dispatcher.RegisterEnum( this, typeIndex );
            }

            // A synthetic event with no event, no type id and the dispatcher's current state, used
            // only to choose the initial state.
            var data = new UIEventData
                       {
                           Source = m_dispatcher,
                           Set = false,
                           State = m_dispatcher.State,
                           TypeId = -1,
                           Event = (int)UIEvent.None,
                           Instant = true,
                           Enable = true
                       };

            var index       = GetStateIndexForEvent( data );
            var initialData = index >= 0 ? m_states[index] : m_defaultValue;

            var process = AnimationFactory.Create();

            // The initial state is applied instantly, with a fresh animation process and no
            // cancellation token.
            Apply( initialData, true, process, default );

            m_previous = index;
        }

        private static HashSet<int> m_registeredTypes = new();

        protected virtual void OnDisable()
        {
            // The null check covers the case where OnEnable found no dispatcher and returned
            // early.
            m_dispatcher?.Release( this );
        }
#endregion

        public void ReceiveEvent( UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default )
        {
            var data = GetStateIndexForEvent( evtData );

            // Non-instant events call Apply only on a state change, so repeated events that map to
            // the same state do not rerun it. An instant event always reapplies.
            if ( evtData.Instant || data != m_previous )
            {
                m_previous = data;

                var customData = data >= 0 ? m_states[data] : m_defaultValue;

                Apply( customData, evtData.Instant, process, cancellationToken );
            }
        }

        /// <summary>
        /// A reactor is valid only when it has at least one state.
        /// </summary>
        public override bool IsValid() => base.IsValid() && m_states != null && 0 < m_states.Length;

        protected virtual void Reset()
        {
            // Reset searches parent objects too, while OnEnable only looks on this GameObject when
            // the field is empty.
            m_dispatcher = GetComponentInParent<UIEventDispatcher>();
        }
    }

    public abstract class UIEventReactor<TData, TTarget> : UIEventReactor<TData>, ITargetReactor
        where TData : ReactorData
        where TTarget : Component
    {
        [SerializeField]
        private TTarget m_target;

        protected TTarget Target => m_target;

        UnityEngine.Object ITargetReactor.Target => Target;

        public override bool IsValid() => base.IsValid() && m_target != null;

        protected override void Reset()
        {
            base.Reset();
            m_target = GetComponentInParent<TTarget>();
        }

        protected override void OnEnable()
        {
            if ( m_target == null )
            {
                // Falls back to this GameObject only, and runs before base.OnEnable so the initial
                // Apply there can use Target.
                m_target = GetComponent<TTarget>();
            }

            base.OnEnable();
        }
    }
}
