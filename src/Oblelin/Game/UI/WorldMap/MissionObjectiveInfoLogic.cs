/*
 * Shows one mission objective's localized text and puts its On state into a known starting point
 * each time it is set up.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI.WorldMap
{
    
    [RequireComponent(typeof(UIEventDispatcher))]
    public class MissionObjectiveInfoLogic : MonoBehaviour, IUIBuiltinEventProvider
    {
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private I2.Loc.Localize m_objectiveLoc;
        [SerializeField] private I2.Loc.LocalizationParamsManager m_objectiveLocParam;
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        /// <summary>
        /// Declares On as the built-in event this row provides to its dispatcher.
        /// </summary>
        public UIEvent BuiltInEvents => UIEvent.On;
        public void Setup(MissionObjectiveConfig config)
        {
            m_objectiveLoc.SetLocalizedString(config.TextLocPack, m_objectiveLocParam);
            // Dispatches On as false after the text is set, with the third argument set to true.
            m_dispatcher.Dispatch(UIEvent.On, false, true);
        }
    }
}
