/*
 * Exposes its serialized UIEventDispatcher as the linked dispatcher while declaring no built-in
 * events.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EndOfDayProductionReportUI : MonoBehaviour, IUIBuiltinEventProvider
    {
        [SerializeField] private UIEventDispatcher m_dispatcher;

        public UIEvent BuiltInEvents => UIEvent.IsEmpty;

        public UIEventDispatcher LinkedDispatcher => m_dispatcher;
    }
}
