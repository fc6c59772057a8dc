/*
 * Shows whether a building staff slot holds a live entity. Refresh dispatches a custom IsEmpty
 * flag through the slot's dispatcher, and when the entity exists it hands the entity to a sub-view
 * dispatcher. Enabling the slot with no data, or clearing it, dispatches IsEmpty as true.
 */
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Unity.Entities;
using System.Threading;

namespace Oblelin.Game.UI
{
    public class BuildingStaffSlot : EntityViewUI, IUICustomEventProvider
    {
        enum State
        {
            /// <summary>
            /// Cast to UIEventMask and used as a single-bit flag, and exposed to the event system
            /// as an extra event type through AdditionalEvents.
            /// </summary>
            IsEmpty = 1 << 19
        }

        [UnityEngine.SerializeField] UIEventDispatcher m_dispatcher = null;
        [UnityEngine.SerializeField] EntityViewDispatcher m_subViewDispatcher = null;
        
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        private static readonly System.Type _additionalEvents = typeof(State);
        public System.Type AdditionalEvents { get => _additionalEvents; }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken = default)
        {
            // Unset data and a destroyed entity both count as empty, and the sub-view is set up
            // only for a live entity.
            var isEmpty = !ECS.Exists(Data);
            m_dispatcher.Dispatch((UIEventMask)State.IsEmpty, isEmpty); 
            
            if (!isEmpty)
            {
                m_subViewDispatcher.Setup(Data);
            }
        }

        public void SetEmpty()
        {
            m_dispatcher?.Dispatch((UIEventMask)State.IsEmpty, true);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            if (!HasData)
            {
                SetEmpty();
            }
        }

        protected override void OnClear(bool instant, IAnimationProcess process)
        {
            if (m_dispatcher != null)
            {
                // The dispatch result is added to the clear process, so the clear can wait on the
                // empty transition.
                process.Add(m_dispatcher.Dispatch((UIEventMask)State.IsEmpty, true, instant));
            }
            else
            {
                SetEmpty();
            }
        }
    }
}
