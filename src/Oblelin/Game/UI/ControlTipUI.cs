/*
 * Shows one input hint: the tip text and, for a keyboard key, the key's name. It also raises extra
 * UI event flags for mouse, key and hold through the dispatcher, so other UI can react to the kind
 * of binding. SetInputBinding looks only at the action's first control.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;

namespace Oblelin.Game.UI
{
    public class ControlTipUI : UIWidget, IUICustomEventProvider
    {
        public Type AdditionalEvents => typeof(State);

        private enum State
        {
            IsMouse = 1 << 20,
            IsKey = 1 << 21,
            IsHold = 1 << 29,
        }


        [SerializeField] private TMP_Text m_keyPressText = null;
        [SerializeField] private TMP_Text m_tipText = null;


        public void SetInputBinding(InputAction action, string tip = null, bool hold = false)
        {
            var control = action.controls[0];

            if (tip != null)
            {
                // Example: "Press [CONTROL] to jump", with a control whose display name is Space,
                // becomes "Press Space to jump".
                string finalTip = tip.Replace("[CONTROL]", control.displayName);
                SetTipText(finalTip);
            }

            // Every state flag is switched off first, so a reused widget keeps no flag from its
            // earlier binding.
            foreach(int e in EnumTraits<State>.IntValues)
            {
                m_dispatcher.Dispatch((UIEventMask)e, false, true);
            }

            m_dispatcher.Dispatch((UIEventMask)State.IsHold, hold, true);

            if (control is KeyControl keyControl)
            {
                m_keyPressText.text = keyControl.displayName;
                m_dispatcher.Dispatch((UIEventMask)State.IsKey, true, true);
            }
            else if (control is ButtonControl button && control.device == Mouse.current && control == Mouse.current.leftButton)
            {
                m_dispatcher.Dispatch((UIEventMask)State.IsMouse, true, true);
            }
        }

        public void SetTipText(string text)
        {
            m_tipText.text = text;
        }
    }
}
