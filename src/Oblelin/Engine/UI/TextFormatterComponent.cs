/*
 * Fills the numbered placeholders of m_format from separate callers and writes the formatted text
 * to m_target once every placeholder has a value. The format is scanned lazily on the first
 * SetParameter call. After every slot has been set once, each further call reformats at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class TextFormatterComponent : MonoBehaviour
    {
        [SerializeField] private TextTarget m_target;
        [SerializeField] private string m_format;
        
        private HashSet<int> m_arguments = new HashSet<int>();
        private HashSet<int> m_setArguments = new HashSet<int>();
        private bool m_argumentsInitialized;
        private string[] m_parameters;

        public void SetEnable(bool enabled)
        {
            m_target.SetEnable(enabled);
        }

        private void Initialize()
        {
            CountArguments();
            m_parameters = new string[m_arguments.Count];
            m_argumentsInitialized = true;
        }

        /// <summary>
        /// Records the distinct numbers after each '{'. For example, "{0} of {1}" gives {0, 1}. A
        /// brace with no digits counts as 0, and a format that ends inside a placeholder stops the
        /// scan.
        /// </summary>
        private void CountArguments()
        {
            if (m_format == null) {
                return;
            }

            var length = m_format.Length;
            m_arguments.Clear();

            for (var i = 0; i < length; ++i)
            {
                if (m_format[i] == '{') {
                    ++i;
                    var id = 0;
                    while (i < length && char.IsDigit(m_format[i]))
                    {
                        id *= 10;
                        id += m_format[i] - '0';
                        ++i;
                    }
                    if (i >= length) {
                        return;
                    }
                    m_arguments.Add(id);
                }
            }
        }
        
        public void SetParameter(int id, string value)
        {
            if (!m_argumentsInitialized) {
                Initialize();
            }
            // Valid ids run from 0 to count-1, so placeholders are expected to be numbered from 0
            // without gaps; a null format has no slots and rejects every id.
            if (id < 0 || id >= m_arguments.Count) {
                Debug.LogError($"TextFormatter: Trying to set argument {id} which doesnt exist in current format", gameObject);
                return;
            }

            m_parameters[id] = value;
            m_setArguments.Add(id);
            if (m_setArguments.Count == m_arguments.Count) {
                m_target.Set(string.Format(m_format, m_parameters));
            }
        }
    }
}
