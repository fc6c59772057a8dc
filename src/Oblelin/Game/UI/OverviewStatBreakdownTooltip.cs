/*
 * Tooltip body for a stat, filling the name and description localization terms from the stat key.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class OverviewStatBreakdownTooltip : UIWidget, ISetupable<StatKey>
    {
        /// <summary>
        /// Filled with the key's text, so a key written as X yields Stats/stat_key_X_name and
        /// Stats/stat_key_X_desc.
        /// </summary>
        private const string STATKEY_NAME_LOCKEY_FORMATTER = "Stats/stat_key_{0}_name";
        private const string STATKEY_DESC_LOCKEY_FORMATTER = "Stats/stat_key_{0}_desc";
        [SerializeField]
        Localize m_name;

        [SerializeField]
        Localize m_descriptions;

        public void Setup(StatKey data)
        {
            m_name.Term = string.Format(STATKEY_NAME_LOCKEY_FORMATTER, data);
            m_descriptions.Term = string.Format(STATKEY_DESC_LOCKEY_FORMATTER, data);
        }
    }
}
