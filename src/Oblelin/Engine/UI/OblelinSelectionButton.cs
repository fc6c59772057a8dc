/*
 * A button whose selected look is set from outside: SetSelected drives both On and Selected to the
 * same value.
 */
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class OblelinSelectionButton : OblelinButton, IUIBuiltinEventProvider, IUIEventProvider
    {
        public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.On | UIEvent.Selected;

        public void SetSelected(bool value, bool instant = false)
        {
            m_dispatcher.Dispatch(UIEvent.On, value, instant);
            m_dispatcher.Dispatch(UIEvent.Selected, value, instant);
        }
    }
}
