/*
 * Logs a message tagged with the frame number in rich-text colour tags, with each configured
 * parameter formatted into it, then completes through Output.
 */
using Engine.NGraph.Runtime.Nodes.Base;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Utilities
{
    [NNodeAttribute("DebugLog", "Utilities", "#34495E")]
    public class NDebugNode : NIONode
    {
        [SerializeField]
        private Color m_color = Color.white;

        [SerializeField]
        [TextArea]
        private string m_message;
        
        [SerializeField]
        private NParam[] m_params = new NParam[0];

        internal override NResult Run(NProcessor processor)
        {
            var hex = ColorUtility.ToHtmlStringRGB(m_color);
            // m_message takes {0}, {1} placeholders filled from m_params in order. A placeholder
            // index past the array length makes string.Format throw FormatException.
            var message = string.Format(m_message, GetParams(processor));
            
            Debug.Log($"<color=white>#{Time.frameCount}</color> => <color={hex}>{message}</color>");
            return NResult.COMPLETE.SetOutput(Output);
        }

        private object[] GetParams(NProcessor processor)
        {
            var length = m_params.Length;
            var values = new object[length];

            for (var i = 0; i < length; i++)
            {
                if (m_params[i] == null)
                {
                    // An empty array slot prints as Null instead of throwing.
                    values[i] = "Null";
                    continue;
                }

                // For example, value 5 at index 0 puts "[0] 5" plus a newline in place of {0}.
                values[i] = $"[{i}] {m_params[i].GetObject(processor)}\n";
            }

            return values;
        }
    }
}
