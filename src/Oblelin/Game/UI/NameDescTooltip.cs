/*
 * Data widget for a (name, description) pair: Item1 fills the name text and Item2 the description.
 * Releasing the data leaves both texts unchanged.
 */
using UnityEngine;
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;

namespace Oblelin.Game.UI
{
    public class NameDescTooltip : DataWidget<(string, string)>
    {
        [SerializeField] TextTarget m_name;
        [SerializeField] TextTarget m_desc;

        protected override void OnDataSet((string, string) data)
        {
            m_name.Set(Data.Item1);
            m_desc.Set(Data.Item2);
        }

        protected override void OnDataRelease((string, string) data)
        {
        }
    }
}
