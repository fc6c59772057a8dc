using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    // Left out of the build: IUIEventListener stands in UIInterfaces.cs too, fuller (see README).
#if OBLELIN_DUPLICATE_COPY
    public interface IUIEventListener
    {
        void ReceiveEvent( UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken );
    }
#endif

    /// <summary>
    /// Wraps a bit mask of UIEvent flags as an int so it can be serialized; it converts implicitly
    /// to and from int and UIEvent.
    /// </summary>
    [Serializable]
    public struct UIEventMask
    {
        public const int Highlight = (int)UIEvent.Highlight;
        public const int Pressed = (int)UIEvent.Pressed;

        /// <summary>
        /// Spare bits above the built-in UIEvent flags, named for the custom states that take
        /// them. Names of different groups may share a bit; one dispatcher uses one group.
        /// </summary>
        public const int Custom0 = 1 << 14;
        public const int Custom1 = 1 << 15;
        public const int Custom2 = 1 << 16;
        public const int Custom3 = 1 << 17;
        public const int Custom4 = 1 << 18;
        public const int Custom5 = 1 << 19;
        public const int BIT19 = 1 << 19;
        public const int BIT20 = 1 << 20;
        public const int State_01 = 1 << 21;
        public const int State_02 = 1 << 22;
        public const int State_03 = 1 << 23;
        public const int ElementOption1 = 1 << 24;
        public const int ElementOption3 = 1 << 26;
        public const int ElementOption4 = 1 << 27;
        public const int CrewListNotEnough = 1 << 29;

        [SerializeField]
        private int m_mask;

        public static implicit operator UIEventMask( int mask )
        {
            return new UIEventMask { m_mask = mask };
        }

        public static implicit operator UIEvent( UIEventMask mask )
        {
            return ( UIEvent ) mask.m_mask;
        }
        
        public static implicit operator UIEventMask( UIEvent mask )
        {
            return new UIEventMask { m_mask = ( int ) mask };
        }

        public static implicit operator UIEventMask( uint mask )
        {
            return new UIEventMask { m_mask = unchecked( ( int ) mask ) };
        }

        /// <summary>
        /// Any enum of custom states converts by its value, so its bits must be free in the
        /// dispatcher it is sent to.
        /// </summary>
        public static implicit operator UIEventMask( Enum mask )
        {
            return new UIEventMask { m_mask = unchecked( ( int ) Convert.ToInt64( mask ) ) };
        }

        public static implicit operator int( UIEventMask mask )
        {
            return mask.m_mask;
        }
    }

    /// <summary>
    /// TypeId below 0 means Event holds UIEvent mask bits. Otherwise Event holds the value of the
    /// registered enum with that TypeId.
    /// </summary>
    public struct UIEventData
    {
        public UIEventDispatcher Source;
        public bool              Set;
        public IUIEventState     State;

        /// get the id of type (enum) associated to this event, -1 if manual
        public int TypeId;
        
        /// event id or enum value, see TypeId
        public int Event;
        public bool Enable;
        public bool Instant;

        public bool Is( UIEvent evt )
        {
            return TypeId < 0 && ( UIEvent ) Event == evt;
        }

        public bool Is( int evt )
        {
            return TypeId < 0 && Event == evt;
        }

        public bool Is( int typeId, int evt )
        {
            return TypeId == typeId && evt == Event;
        }

        /// <summary>
        /// Returns false when TEnum is not registered in UIEventIds.
        /// </summary>
        public bool Is< TEnum >( TEnum evt ) where TEnum : Enum
        {
            return UIEventIds.TryGetId(typeof( TEnum ), out var id )
                && id == TypeId && Event == Convert.ToInt32(evt);
        }
    }

    /// <summary>
    /// Routes UIEvent bits and registered enum states to listeners, and keeps the resulting state.
    /// Child dispatchers listed as additional providers forward their events into this one.
    /// </summary>
    [DefaultExecutionOrder( -30 )] //before all UIEventListeners so instanced values are initialized when listener receives event.
    [ExecuteAlways]
    public class UIEventDispatcher : MonoBehaviour
    {
        private const int MASK_SIZE = 32;

        /// <summary>
        /// true while an event is being dispatched to listeners
        /// </summary>
        private bool m_busy;

        /// <summary>
        /// in common ui events, because they are specialized small blocks,
        /// they will be used by a bigger block that wants to collapse multiple uis and behaviours.
        /// this way we are able to more easily share behaviours and componenents between different things.
        /// </summary>
        [SerializeField]
        private UIEventDispatcher[] m_additionalEventProviders = new UIEventDispatcher[0];

        private readonly Dictionary< IUIEventListener, int >                 m_listenersEvents = new Dictionary< IUIEventListener, int >( 10 );
        private readonly Dictionary< int, List<IUIEventListener> >           m_listeners       = new Dictionary< int, List< IUIEventListener > >( 10 );
        private readonly Dictionary< int, List<IUIEventListener> >           m_enumListeners   = new Dictionary< int, List< IUIEventListener > >( 10 );
        private readonly Queue< Dispatcher >                                 m_dispatcherQueue = new Queue< Dispatcher >( 5 );
        private readonly UIEventState                                        m_state           = new UIEventState();

        public IReadOnlyList< UIEventDispatcher > AdditionalEventProviders => m_additionalEventProviders;
        private event Func< UIEventData, CancellationToken, Task > m_onDispatch;
        public event Action< IUIEventState >                       StateMaskChanged;
        public IUIEventState                                       State => m_state;
        public bool                                                Busy  => m_busy;

        private void OnEnable()
        {
            // Forwards from each child dispatcher are subscribed here, and their current state is
            // merged in. Merging only ORs bits in, so bits set earlier are not cleared when the
            // child is enabled again.
            foreach( UIEventDispatcher additionalProvider in m_additionalEventProviders )
            {
                additionalProvider.m_onDispatch += Dispatch;
                m_state.Union( additionalProvider.m_state );
            }
        }

        private void OnDisable()
        {
            foreach( UIEventDispatcher additionalProvider in m_additionalEventProviders )
            {
                additionalProvider.m_onDispatch -= Dispatch;
            }
        }

        /// <summary>
        /// Raises evt as a pulse: it is enabled, onOff runs, then it is disabled. Nothing happens
        /// when every bit is already active.
        /// </summary>
        public Task Trigger( UIEventMask evt, Action onOff = null, CancellationToken cancellationToken = default )
        {
            return TriggerEvent( evt, onOff, cancellationToken );
        }

        private async Task TriggerEvent( UIEventMask evt, Action onOff = null, CancellationToken cancellationToken = default )
        {
            UIEventData on = CreateEventData( -1, evt, true, false, false );
            if( m_state.HasChanges( on ) == false )
                return;

            await Dispatch( on, cancellationToken );
            onOff?.Invoke();
            UIEventData off = CreateEventData( -1, evt, false, false, false );
            await Dispatch( off, cancellationToken );
        }

        private UIEventData CreateEventData( int typeId, int evt, bool enable, bool instant, bool set )
        {
            return new UIEventData { Source = this, Set = set, State = State, TypeId = typeId, Event = evt, Instant = instant, Enable = enable };
        }

        /// <summary>
        /// Source and State are overwritten here, so data forwarded from a child dispatcher is seen
        /// as coming from this one.
        /// </summary>
        private Task Dispatch( UIEventData evtData, CancellationToken cancellationToken )
        {
            try
            {
                evtData.Source = this;
                evtData.State = m_state;

                //check if state has changed, otherwise no need to dispatch to listeners
                if( m_state.HasChanges( evtData ) == false )
                    return Task.CompletedTask;

                // The returned Task is not awaited, so listener work on the providers is not part
                // of the task returned here.
                m_onDispatch?.Invoke( evtData, cancellationToken );//additional providers first so they can shape evt data before listeners receive it
                // State is updated before listeners run, so they read the new state through
                // evtData.State.
                m_state.ReceiveEvent( evtData );
                StateMaskChanged?.Invoke( State );
                Dictionary< int, List< IUIEventListener > > group = evtData.TypeId < 0 ? m_listeners : m_enumListeners;
                // Plain events are looked up per set bit, so a combined mask reaches the listeners
                // of each of its bits once.
                int id = evtData.TypeId < 0 ? evtData.Event : evtData.TypeId;
                List< IUIEventListener > listeners = evtData.TypeId < 0 ? CollectMaskListeners( evtData.Event ) : null;
                if( listeners != null || group.TryGetValue( id, out listeners ) )
                {
                    IAnimationProcess process = AnimationFactory.Create();
                    DispatchEvent( process, listeners, evtData, cancellationToken );
                    // Listeners attach work to the shared process, and the returned task completes
                    // when the process finishes.
                    return process.Wait().UnityDebugCatch< Exception >();
                }

            }
            catch( Exception ex )
            {
                Debug.LogException( ex );
            }
            return Task.CompletedTask;
        }

        public Task Dispatch( UIEvent evt, bool enable, bool instant = false, CancellationToken cancellationToken = default )
        {
            return Dispatch( CreateEventData( -1, ( int )evt, enable, instant, false ), cancellationToken );
        }

        public Task Dispatch( UIEventMask evt, bool enable, bool instant = false, CancellationToken cancellationToken = default )
        {
            return Dispatch( CreateEventData( -1, evt, enable, instant, false ), cancellationToken );
        }

        public Task DispatchEnum( int id, int evt, bool enable, bool instant = false, CancellationToken cancellationToken = default )
        {
            return Dispatch( CreateEventData( id, evt, enable, instant, false ), cancellationToken );
        }

        /// <summary>
        /// Skips the dispatch when the flag already equals enable, which avoids a log error or
        /// extra work.
        /// </summary>
        public Task TryDispatchFlag< TEnum >( TEnum evt, bool enable, bool instant = false, CancellationToken cancellationToken = default ) where TEnum : unmanaged, Enum
        {
            if( State.IsActive( evt ) == enable )
                return Task.CompletedTask;
            return DispatchFlag( evt, enable, instant, cancellationToken );
        }

        public Task DispatchFlag< TEnum >( TEnum evt, bool enable, bool instant = false, CancellationToken cancellationToken = default ) where TEnum : unmanaged, Enum
        {
            if( UIEventIds.TryGetId( typeof( TEnum ), out int id ) == false )
            {
                Debug.LogError( $"{typeof(TEnum)} was not registered" );
                return Task.CompletedTask;
            }
            
            // Reads the first 4 bytes of the enum. This gives the right value only for enums whose
            // underlying type is int-sized.
            unsafe
            {
                var data = CreateEventData( id, *(int*)&evt, enable, instant, false );
                return Dispatch( data, cancellationToken );
            }
        }

        public Task TriggerFlag< TFlag >( TFlag flag, CancellationToken cancellationToken = default ) where TFlag : unmanaged, Enum
        {
            return TriggerFlag_Impl( flag, cancellationToken );
        }

        /// <summary>
        /// Enables the flag and then disables it, waiting for listeners at each step.
        /// </summary>
        private async Task TriggerFlag_Impl< TFlag >( TFlag flag, CancellationToken cancellationToken = default ) where TFlag : unmanaged, Enum
        {
            await DispatchFlag( flag, true, false, cancellationToken );
            await DispatchFlag( flag, false, false, cancellationToken );
        }

        /// <summary>
        /// Set replaces the whole mask with this value instead of adding bits to it.
        /// </summary>
        public Task SetUIEventFlag( UIEventMask mask, bool instant = false, CancellationToken cancellationToken = default )
        {
            return Dispatch( CreateEventData( -1, mask, true, instant, true ), cancellationToken );
        }

        public Task SetFlag< TEnum >( TEnum evt, bool instant = false, CancellationToken cancellationToken = default ) where TEnum : unmanaged, Enum
        {
            if( UIEventIds.TryGetId( typeof( TEnum ), out int id ) == false )
            {
                Debug.LogError( $"{typeof(TEnum)} was not registered" );
                return Task.CompletedTask;
            }

            unsafe
            {
                var data = CreateEventData( id, *( int* )&evt, true, instant, true );
                return Dispatch( data, cancellationToken );
            }
        }

        public Task SetState( int id, int evt, bool instant = false, CancellationToken cancellationToken = default )
        {
            return Dispatch( CreateEventData( id, evt, true, instant, true ), cancellationToken );
        }

        public Task SetState< TEnum >( TEnum evt, bool instant = false, CancellationToken cancellationToken = default ) where TEnum : unmanaged, Enum
        {
            if( UIEventIds.TryGetId( typeof( TEnum ), out int id ) == false )
            {
                Debug.LogError( $"{typeof(TEnum)} was not registered" );
                return Task.CompletedTask;
            }
            
            unsafe
            {
                var data = CreateEventData( id, *( int* )&evt, true, instant, true );
                return Dispatch( data, cancellationToken );
            }
        }

        private void DispatchEvent( IAnimationProcess process, List< IUIEventListener > listeners, UIEventData evtData, CancellationToken cancellationToken = default )
        {
            // Busy is cleared as soon as listeners have been called synchronously, not when their
            // animations finish.
            m_busy = true;
            try
            {
                Dispatcher dispatcher = GetDispatcher();
                dispatcher.Dispatch( process, listeners, evtData, cancellationToken );
                // The dispatcher is returned to the pool only on success; one that throws is
                // dropped.
                m_dispatcherQueue.Enqueue( dispatcher );
            }
            catch( TaskCanceledException ) { }
            catch( Exception ex )
            {
                Debug.LogException( ex, gameObject );
            }
            m_busy = false;
        }

        /// <summary>
        /// Adds the listener to one list for each set bit, 32 bits in all. Registering the same
        /// listener twice throws, because of the Add call.
        /// </summary>
        public void Register( IUIEventListener listener, UIEventMask evtMask )
        {
            m_listenersEvents.Add( listener, evtMask );
            for( int i = 0; i != MASK_SIZE; ++i )
            {
                var evt = 1 << i;
                if( ( evt & ( int )evtMask ) == 0 ) continue;
                if( m_listeners.TryGetValue( evt, out var list ) == false )
                {
                    list = new List< IUIEventListener >();
                    m_listeners.Add( evt, list );
                }

                list.Add( listener );
            }
        }

        /// <summary>
        /// Duplicate registration is not checked, so a listener added twice receives each event
        /// twice.
        /// </summary>
        public void RegisterEnum( IUIEventListener listener, int typeId )
        {
            if( m_enumListeners.TryGetValue( typeId, out var list ) == false )
            {
                list = new List< IUIEventListener >();
                m_enumListeners.Add( typeId, list );
            }

            list.Add( listener );
        }

        /// <summary>
        /// Removes the listener from every list. Releasing a listener that was never registered
        /// does nothing.
        /// </summary>
        public void Release( IUIEventListener listener )
        {
            if( m_listenersEvents.ContainsKey( listener ) )
            {
                m_listenersEvents.Remove( listener );
                for( int i = 0; i != MASK_SIZE; ++i )
                {
                    var evt = ( UIEventMask )( 1 << i );
                    if( m_listeners.TryGetValue( evt, out var list ) )
                    {
                        list.Remove( listener );
                    }
                }
            }

            foreach( var kvp in m_enumListeners )
            {
                kvp.Value.Remove( listener );
            }
        }

        private void OnDestroy()
        {
            // Enum listeners are not cleared here.
            m_listenersEvents.Clear();
            m_listeners.Clear();
        }

        private List< IUIEventListener > CollectMaskListeners( int mask )
        {
            List< IUIEventListener > result = null;
            for( int i = 0; i != MASK_SIZE; ++i )
            {
                int evt = 1 << i;
                if( ( evt & mask ) == 0 || m_listeners.TryGetValue( evt, out var list ) == false ) continue;
                if( result == null ) result = new List< IUIEventListener >();
                foreach( IUIEventListener listener in list )
                {
                    if( result.Contains( listener ) == false ) result.Add( listener );
                }
            }
            return result;
        }

        private Dispatcher GetDispatcher()
        {
            if( m_dispatcherQueue.Count > 0 )
                return m_dispatcherQueue.Dequeue();
            return new Dispatcher();
        }

        private class Dispatcher
        {
            private List< IUIEventListener > m_targets = new List< IUIEventListener >( 20 );

            /// <summary>
            /// Listeners are copied to a snapshot first, so a listener can register or release
            /// others during dispatch without breaking the loop.
            /// </summary>
            public void Dispatch( IAnimationProcess process, List< IUIEventListener > listeners, UIEventData evtData, CancellationToken cancellationToken )
            {
                m_targets.Clear();
                int count = listeners.Count;
                for( int i = 0; i < count; ++i )
                {
                    m_targets.Add( listeners[ i ] );
                }

                for( int i = 0; i != count; ++i )
                {
                    m_targets[ i ].ReceiveEvent( evtData, process, cancellationToken );
                }
            }
        }
    }
}
