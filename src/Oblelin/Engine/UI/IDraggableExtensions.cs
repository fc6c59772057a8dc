using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Extension helpers that wire components into the drag-and-drop flow and route custom drop
    /// events to their handlers.
    /// </summary>
    public static class IDraggableExtensions
    {
        /// <summary>
        /// Returns the event data as PointerEventData; ExecuteEvents rejects event data of any
        /// other type.
        /// </summary>
        public static PointerEventData Validate( BaseEventData evtData )
        {
            return ExecuteEvents.ValidateEventData< PointerEventData >( evtData );
        }

        /// <summary>
        /// Succeeds only when the dragged object carries a DraggableItem that can supply data of
        /// type TData; otherwise draggable is left at its default.
        /// </summary>
        public static bool TryGetDraggable< TData >( this PointerEventData evtData, out IDraggable< TData > draggable )
        {
            // pointerDrag is read with no null check, so this expects to be called while a drag is
            // in progress.
            GameObject source = evtData.pointerDrag;
            DraggableItem item = source.GetComponent< DraggableItem >();
            if( item != null )
            {
                return item.TryGetDraggable( out draggable );
            }
            draggable = default;
            return false;
        }

        /// <param name="instance"> uses instance as instigator instead of namespace as it provides nicer intellisense from here</param>
        /// <typeparam name="TComponent"> type of monobehaviour usually </typeparam>
        /// <typeparam name="TData"> data to send </typeparam>
        public static void SetDraggable< TComponent, TData >( this TComponent instance, TData data, DraggableItem.DragDelegate< TComponent, TData > onBegin = null, DraggableItem.DragDelegate< TComponent, TData > onConfirm = null, DraggableItem.DragDelegate< TComponent, TData > onCancel = null, System.Action< TComponent, TData, bool > onEnd = null, IUIElement proxy = null ) where TComponent : Component
        {
            // Every callback and the proxy may be null; they are passed to DraggableItem
            // unchanged.
            DraggableItem.SetDraggable( instance, data, onBegin, onConfirm, onCancel, onEnd, proxy );
        }

        /// <summary>
        /// Items are disabled rather than removed, so they stay on the object and can be enabled
        /// again later.
        /// </summary>
        public static void ClearDraggable< TComponent >( this TComponent component ) where TComponent : Component
        {
            foreach( var item in component.GetComponents< DraggableItem >() )
            {
                item.enabled = false;
            }
        }

        /// <param name="target"> the instance that will have the drop method </param>
        /// <param name="onDrop"> callbak to be called when the draggable is dropped on the drop area, returns true if successful </param>
        /// <typeparam name="TComponent"> type that will be associated to the drop area </typeparam>
        /// <typeparam name="TData"> the type of data to receive </typeparam>
        public static void SetDroppable< TComponent, TData >( this TComponent target, System.Func< TData, bool > onDrop ) where TComponent : Component
        {
            // Only the drop callback is wired; the other three drop area callbacks are passed as
            // null.
            DropArea.SetDropArea( target, onDrop, null, null, null );
        }

        /// <summary>
        /// Cached delegates for use with ExecuteEvents.Execute, so each potential drop event reuses
        /// one instance instead of allocating a lambda.
        /// </summary>
        public static ExecuteEvents.EventFunction< IPotentialDropMoveHandler > dropMoveHandler { get; } = ( handler, evtData ) =>
        {
            handler.OnPotentialDropMove( Validate( evtData ) );
        };
        public static ExecuteEvents.EventFunction< IPotentialDropEnterHandler > dropEnterHandler { get; } = ( handler, evtData ) =>
        {
            handler.OnPotentialDropEnter( Validate( evtData ) );
        };
        public static ExecuteEvents.EventFunction< IPotentialDropExitHandler > dropExitHandler { get; } = ( handler, evtData ) =>
        {
            handler.OnPotentialDropExit( Validate( evtData ) );
        };
    }
}
