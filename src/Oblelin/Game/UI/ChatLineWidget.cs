/*
 * Shows one chat line as the nickname, then a colon and a space, then the message.
 */
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ChatLineWidget : Oblelin.Engine.UI.UIWidget
    {
        [SerializeField] private TMP_Text m_resultText = null;

        public void Setup(string nickname, string message)
        {
            m_resultText.text = nickname + ": " + message;
        }
    }
}
