/*
 * Text input widget. Setup fills and focuses the field and stores a callback; pressing submit in
 * the field or calling Confirm passes the text to that callback and hides the widget.
 */
using System;
using Oblelin.Engine.UI;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class TextEntryWidget : UIWidget
    {
        [SerializeField]
        TMP_InputField m_inputField;

        /// <summary>
        /// Not cleared after use, so it stays until the next Setup replaces it.
        /// </summary>
        private Action<string> m_onConfirm;

        private void OnEnable()
        {
            m_inputField.onSubmit.AddListener(OnSubmit);
        }

        private void OnDisable()
        {
            m_inputField.onSubmit.RemoveListener(OnSubmit);
        }

        public void Setup(string current, Action<string> onConfirm)
        {
            m_inputField.text = current;
            m_inputField.Select();
            m_inputField.ActivateInputField();

            m_onConfirm = onConfirm;
        }

        private void OnSubmit(string text)
        {
            m_onConfirm?.Invoke(text);
            Hide();
        }


        public void Confirm()
        {
            m_onConfirm?.Invoke(m_inputField.text);
            Hide();
        }
    }
}
