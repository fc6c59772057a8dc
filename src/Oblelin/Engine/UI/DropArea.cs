/*
 * Turns a UI component into a drop target for typed drag data. SetDropArea attaches or reuses this
 * component and stores a handle whose type parameter decides which dragged data it reacts to.
 * Hover events call the enter, move and exit callbacks and set dispatcher flags: HasPotentialDrop
 * on entry, plus IsValidData when the data type fits, both cleared on exit and on drop. On drop,
 * onDrop decides whether the draggable is accepted.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Oblelin.Engine.UI
{

    public class DropArea : MonoBehaviour, IUIEnumEventProvider<DropAreaEvent>, IUIEnumEventProvider, IUIEventProvider,
        IDropHandler, IPooled, IPotentialDropEnterHandler, IPotentialDropMoveHandler, IPotentialDropExitHandler
    {
        /// <summary>
        /// Serialized, so it must be assigned on the component; the enter, exit and drop handlers
        /// write flags to it.
        /// </summary>
        [SerializeField] private UIEventDispatcher m_dispatcher;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        private interface IDropHandle
        {
            bool IsValidData(PointerEventData evtData);
            void OnDrop(PointerEventData evtData);
            void OnPotentialDropEnter(PointerEventData evtData);
            void OnPotentialDropMove(PointerEventData evtData);
            void OnPotentialDropExit(PointerEventData evtData);
        }

        /// <summary>
        /// Stored as IDropHandle, so the struct is boxed once per SetDropArea; each callback fires
        /// only when the dragged data matches TData, and is skipped when null.
        /// </summary>
        private struct DropHandle<TData> : IDropHandle
        {
            public System.Func<TData, bool> OnDrop;
            public System.Action<TData, PointerEventData> OnPotentialDropEnter;
            public System.Action<TData, PointerEventData> OnPotentialDropMove;
            public System.Action<TData, PointerEventData> OnPotentialDropExit;

            bool IDropHandle.IsValidData(PointerEventData evtData)
            {
                return evtData.TryGetDraggable<TData>(out var draggable);
            }

            void IDropHandle.OnPotentialDropEnter(PointerEventData evtData)
            {
                if (evtData.TryGetDraggable<TData>(out var draggable))
                {
                    OnPotentialDropEnter?.Invoke(draggable.Data, evtData);
                }
            }

            void IDropHandle.OnPotentialDropExit(PointerEventData evtData)
            {
                if (evtData.TryGetDraggable<TData>(out var draggable))
                {
                    OnPotentialDropExit?.Invoke(draggable.Data, evtData);
                }
            }

            void IDropHandle.OnPotentialDropMove(PointerEventData evtData)
            {
                if (evtData.TryGetDraggable<TData>(out var draggable))
                {
                    OnPotentialDropMove?.Invoke(draggable.Data, evtData);
                }
            }

            void IDropHandle.OnDrop(PointerEventData evtData)
            {
                if (evtData.TryGetDraggable<TData>(out var draggable))
                {
                    // Comparing with true treats a missing onDrop as a rejection, since the
                    // null-conditional call then yields null.
                    if (OnDrop?.Invoke(draggable.Data) == true)
                    {
                        draggable.Accept();
                    }
                }
            }
        }
        
        private IDropHandle m_dropHandle;
        
        public static void SetDropArea<TComponent, TData>(TComponent target, 
            System.Func<TData, bool> onDrop,
            System.Action<TData, PointerEventData> onPotentialDropEnter = null,
            System.Action<TData, PointerEventData> onPotentialDropMove = null,
            System.Action<TData, PointerEventData> onPotentialDropExit = null)
            where TComponent : Component
        {
            var dropArea = GameObjectUtils.AddOrGet<DropArea>(target.gameObject);
            dropArea.enabled = true;
            // Replaces any earlier handle, so only the latest data type and callbacks apply.
            dropArea.m_dropHandle = new DropHandle<TData>
            {
                OnDrop = onDrop,
                OnPotentialDropEnter = onPotentialDropEnter,
                OnPotentialDropMove = onPotentialDropMove,
                OnPotentialDropExit = onPotentialDropExit
            };
        }
        
        public void OnDrop(PointerEventData eventData)
        {
            m_dropHandle.OnDrop(eventData);
            // Clears all flags, as exit does, because the hover has ended with the drop.
            m_dispatcher.SetFlag(default(DropAreaEvent));
        }

        public void OnStore()
        {
            enabled = false;
        }

        public void OnPotentialDropEnter(PointerEventData eventData)
        {
            var evtFlag = DropAreaEvent.HasPotentialDrop;
            m_dropHandle.OnPotentialDropEnter(eventData);
            // Entry is flagged even for data of another type; IsValidData lets listeners tell
            // drops that would be handled from those that would not.
            if (m_dropHandle.IsValidData(eventData))
                evtFlag |= DropAreaEvent.IsValidData;

            m_dispatcher.SetFlag(evtFlag);
        }

        public void OnPotentialDropMove(PointerEventData eventData)
        {
            m_dropHandle.OnPotentialDropMove(eventData);
        }

        public void OnPotentialDropExit(PointerEventData eventData)
        {
            m_dropHandle.OnPotentialDropExit(eventData);
            m_dispatcher.SetFlag(default(DropAreaEvent));
        }
    }
}
