using System;
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    // Left out of the build: IUIEventState stands in UIInterfaces.cs too, fuller (see README).
#if OBLELIN_DUPLICATE_COPY
    public interface IUIEventState
    {
        /// <summary>
        /// used to compare with mask and see if UIEvent is on or off
        /// </summary>
        bool IsActive( UIEvent evt );

        /// <summary>
        /// used to compare with mask and see if UIEvent is on or off
        /// </summary>
        bool IsActive( int typeId, int evt );

        /// <summary>
        /// used to compare with mask and see if UIEvent is active
        /// </summary>
        bool IsActive< TEnum >( TEnum evt ) where TEnum : unmanaged, Enum;

        /// <summary>
        /// try get state value for typeId event
        /// </summary>
        bool TryGetState( int typeId, out int state );

        /// <summary>
        /// try get state value for enum id
        /// </summary>
        T GetState< T >() where T : struct, Enum;
    }
#endif

    public class UIEventState : IUIEventState
    {
        private readonly Dictionary< int, int > m_enumStates = new Dictionary< int, int >();

        private UIEventMask m_stateMask;

        public void Reset()
        {
            m_stateMask = 0;
            m_enumStates.Clear();
        }

        /// <summary>
        /// For a mask enum, Enable ORs the bits in and disable clears them. A non-mask enum always
        /// stores its value, whatever Enable is, so its state cannot be cleared this way.
        /// </summary>
        public void ReceiveEvent( UIEventData evtData )
        {
            int nextValue;
            if( evtData.TypeId < 0 )
            {
                if( evtData.Set )
                    nextValue = evtData.Event;
                else if( evtData.Enable )
                    nextValue = ( int )m_stateMask | evtData.Event;
                else
                    nextValue = ( int )m_stateMask & ~evtData.Event;

                m_stateMask = nextValue;
            }
            else
            {
                m_enumStates[ evtData.TypeId ] =
                    evtData.Set
                        ? evtData.Event
                    : UIEventIds.IsMask(evtData.TypeId) == false
                        ? evtData.Event
                    : evtData.Enable
                        ? GetValue( evtData.TypeId ) | evtData.Event
                        : GetValue( evtData.TypeId ) & ~evtData.Event;
            }
        }

        /// <summary>
        /// Returns whether applying evtData would change the state. Example: with mask 0b011,
        /// enabling 0b001 returns false and enabling 0b101 returns true.
        /// </summary>
        public bool HasChanges( UIEventData evtData )
        {
            if( evtData.TypeId < 0 )
            {
                return evtData.Set
                           ? evtData.Event != ( int )m_stateMask
                           : evtData.Enable
                               ? IsActive( ( UIEvent )evtData.Event ) == false
                               : ( ( int )m_stateMask & evtData.Event ) != 0;
            }

            if( UIEventIds.IsMask( evtData.TypeId ) && evtData.Set )
            {
                return GetValue( evtData.TypeId ) != evtData.Event;
            }

            if( UIEventIds.IsMask( evtData.TypeId ) )
            {
                return evtData.Enable
                           ? IsActive( evtData.TypeId, evtData.Event ) == false
                           : ( GetValue( evtData.TypeId ) & evtData.Event ) != 0;
            }
                
            // For a non-mask enum, the first value always counts as a change, even if it is 0.
            return m_enumStates.TryGetValue( evtData.TypeId, out var value ) == false || evtData.Event != value;
        }

        private int GetValue( int typeId )
        {
            return m_enumStates.TryGetValue( typeId, out var value ) ? value : 0;
        }

        public bool IsActive( UIEvent evt )
        {
            // True only when every bit of evt is set. An evt of 0 is therefore always active.
            return( evt & ( UIEvent )m_stateMask ) == evt;
        }

        public bool IsActive( int typeId, int evt )
        {
            return m_enumStates.TryGetValue( typeId, out int state ) && ( state & evt ) == evt;
        }

        private bool IsActive( Type type, int evt )
        {
            if( UIEventIds.TryGetId( type, out int evtId ) == false )
            {
                Debug.LogError( $"Could not find id for {type}" );
                return false;
            }

            return IsActive( evtId, evt );
        }

        public bool IsActive< TEnum >( TEnum evt ) where TEnum : unmanaged, Enum
        {
            unsafe
            {
                // Same int reinterpretation as in the dispatcher; the enum must be int-sized.
                return IsActive( typeof( TEnum ), *( int* )&evt );
            }
        }

        public bool TryGetState( int typeId, out int state )
        {
            return m_enumStates.TryGetValue( typeId, out state );
        }

        public T GetState< T >() where T : struct, Enum
        {
            if( UIEventIds.TryGetId( typeof( T ), out int id ) && TryGetState( id, out int state ) )
            {
                // Returns default when T is not registered or has no state yet.
                return EnumTraits< T >.FromInt( state );
            }
            return default;
        }

        /// <summary>
        /// Enum states are ORed together even for enums that are not masks. Example: values 1 and 2
        /// merge into 3.
        /// </summary>
        public void Union( UIEventState other )
        {
            m_stateMask = ( int )m_stateMask | ( int )other.m_stateMask;
            foreach( var kvp in other.m_enumStates )
            {
                if( m_enumStates.TryGetValue( kvp.Key, out var v ) )
                {
                    m_enumStates[ kvp.Key ] |= kvp.Value;
                }
                else
                {
                    m_enumStates.Add( kvp.Key, kvp.Value );
                }
            }
        }

        public bool ContainsMask( UIEventMask mask )
        {
            return( ( int )m_stateMask & ( int )mask ) == ( int )mask;//check if all bits in mask are present in stateMask
        }

        public bool ContainsMask( int typeId, int value )
        {
            if( m_enumStates.TryGetValue( typeId, out int current ) == false )
            {
                current = 0;
            }
            return ( current & value ) == value;//check if all bits in mask are present in stateMask
        }
    }
}
