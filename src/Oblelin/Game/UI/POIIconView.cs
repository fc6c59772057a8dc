/*
 * Shows the icon for a point of interest type, looked up in the global UI config. While enabled,
 * it registers with a UI event dispatcher under the type's event id and takes the dispatcher's
 * current type at once. Later events with that id set a new type, and disabling releases the
 * registration.
 */
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.WorldMap;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class POIIconView : ViewUI<PointOfInterestType>, IUIEventListener
    {
        [SerializeField]
        private UIEventDispatcher m_stateSource;
        [SerializeField]
        private Image             m_icon;
        
        /// <summary>
        /// Stays -1 while no dispatcher is set or no id is found for the type.
        /// </summary>
        private int m_eventId = -1;

        protected override void OnEnable()
        {
            base.OnEnable();
            
            if (m_stateSource != null && UIEventIds.TryGetId(typeof(PointOfInterestType), out int eventId))
            {
                m_eventId = eventId;
                m_stateSource.RegisterEnum(this, eventId);
             
                Setup(m_stateSource.State.GetState<PointOfInterestType>());
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            
            if (m_stateSource != null)
            {
                m_stateSource.Release(this);
            }
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_icon.sprite = SingletonScriptableObject<GlobalUIConfig>.Instance.GetIconForPoI(Data);
        }
        
        public void ReceiveEvent(UIEventData evtData, IAnimationProcess process, CancellationToken cancellationToken = default)
        {
            // Events of any other type reaching this listener are ignored.
            if (evtData.TypeId == m_eventId)
            {
                Setup((PointOfInterestType)evtData.Event);
            }
        }
    }
}
