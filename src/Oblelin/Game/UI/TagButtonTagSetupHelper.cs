/*
 * Sets a UITag's reference tag to the base tag and the received data joined by UITag's split
 * character. Releasing data changes nothing.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class TagButtonTagSetupHelper : DataReceiver<string>
    {
        [SerializeField] UITag m_tagComponent;
        [SerializeField, UITag] string m_baseTag;

        protected override void OnDataRelease(string data)
        {
            // Do nothing.
        }

        protected override void OnDataSet(string data)
        {
            m_tagComponent.RefTag = $"{m_baseTag}{UITag.SPLIT_CHAR}{data}";
        }
    }
}
