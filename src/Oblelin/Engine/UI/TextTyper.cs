using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Types a text into its text component one character per delay; Skip shows the rest at once.
    /// PrintCompleted is raised when the whole text shows.
    /// </summary>
    public class TextTyper : MonoBehaviour
    {
        [SerializeField] private TMP_Text m_textComponent;
        [SerializeField] private UnityEvent m_printCompleted = new UnityEvent();

        private string m_text;
        private Coroutine m_typing;

        public TMP_Text TextComponent => m_textComponent;
        public UnityEvent PrintCompleted => m_printCompleted;

        public void TypeText(string text, float printDelay)
        {
            if (m_typing != null)
            {
                StopCoroutine(m_typing);
            }

            m_text = text;
            m_typing = StartCoroutine(Type(printDelay));
        }

        /// <summary>
        /// Does nothing once the text is complete.
        /// </summary>
        public void Skip()
        {
            if (m_typing != null)
            {
                StopCoroutine(m_typing);
                Complete();
            }
        }

        private IEnumerator Type(float printDelay)
        {
            for (int i = 0; i < m_text.Length; i++)
            {
                m_textComponent.text = m_text.Substring(0, i);
                yield return new WaitForSeconds(printDelay);
            }

            Complete();
        }

        private void Complete()
        {
            m_typing = null;
            m_textComponent.text = m_text;
            m_printCompleted.Invoke();
        }
    }
}
