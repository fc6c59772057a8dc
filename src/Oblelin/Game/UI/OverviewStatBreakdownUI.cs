/*
 * A stat breakdown screen that is rebuilt on each enable. It finds the player's entity from the
 * player config and builds one tab per StatCategory. It selects the first tab, hands the selection
 * to the tab group and sets up the level view. Choosing a tab refills the list with that
 * category's stats from StatBreakdownConfiguration, skipping values of zero or less. Rows are
 * shaded in bands that depend on m_columnCount.
 */
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.Character;
using Game.General.Scripts.Configs;
using Game.General.Scripts.Player.Base;
using I2.Loc;
using Unity.Entities;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class OverviewStatBreakdownUI : UIScreen
    {
        #region Serialize Fields
        [SerializeField]
        private RawImage m_characterRender;
        private RenderTexture m_characterRenderTexture;

        [SerializeField]
        private LevelView m_characterLevelProgressUI;

        [SerializeField]
        private OblelinSelectionGroup m_tabGroup;

        [SerializeField]
        private ListView m_statusList;

        [SerializeField, FormerlySerializedAs("m_statusItemPrefab")]
        private OverviewStatBreakdownItem m_statItemPrefab;

        [SerializeField]
        private int m_columnCount;
        #endregion

        #region Runtime Fields
        private SelectionList<StatCategory> m_tabSelection;
        #endregion

        private Entity m_playerEntity;

        #region Private Methods
        private void OnEnable()
        {
            Setup();
        }
        #endregion

        /// <summary>
        /// Creates a new tab selection on each call. The label override is installed and the first
        /// tab selected before the selection is given to m_tabGroup.
        /// </summary>
        public void Setup()
        {
            PlayerEntityConfig config = GameConfiguration.Instance.PlayerConfig;
            m_playerEntity = ECS.GetSingletonByConfig(config);

            // Tabs follow EnumTraits<StatCategory>.Values, and OnTabSelected runs whenever a tab
            // is chosen.
            m_tabSelection = new SelectionList<StatCategory>(EnumTraits<StatCategory>.Values, OnTabSelected);
            m_tabSelection.SetSetupOverride(
                (Component component, StatCategory element) =>
                {
                    component.ISetup(GetTabLocalization(element));
                });
            m_tabSelection.SelectFirst(true);
            m_tabGroup.Setup(m_tabSelection);

            m_characterLevelProgressUI.Setup(m_playerEntity);
        }

        private LocalizedString GetTabLocalization(StatCategory category)
        {
            // The string converts to a LocalizedString term; a category named Defense would give
            // "Stats/stat_category_Defense_name".
            return $"Stats/stat_category_{category}_name";
        }

        /// <summary>
        /// The instant flag is ignored; each selection rebuilds the list.
        /// </summary>
        private void OnTabSelected(StatCategory category, bool instant)
        {
            RefreshCategoryStats(category);
        }

        private void RefreshCategoryStats(StatCategory category)
        {
            var data = StatBreakdownConfiguration.Instance.GetStatDataOfCategory(category);
            m_statusList.Clear();
            // Values come from the player's BaseCharacterLogic component on GameData's Player, not
            // from m_playerEntity.
            CombatStatsComponent combatStatsComponent = GameData.Instance.Player.GetComponent<BaseCharacterLogic>().CombatStats;
            for (int i = 0; i < data.Count; i++)
            {
                var statItem = data[i];
                StatKey statKey = statItem.StatusKey;
                float value = combatStatsComponent[statKey];
                // Skipped stats still advance i, so shading follows a stat's position in the
                // config, not its position among the shown rows.
                if (value <= 0f)
                {
                    continue;
                }
                var statBreakdown = m_statusList.Add(m_statItemPrefab);
                // With m_columnCount 2, i % 4 < 2 colours indices 0 and 1, leaves 2 and 3 plain,
                // then colours 4 and 5; m_columnCount must be above zero for the modulo.
                bool colored = i % (m_columnCount * 2) < m_columnCount;
                statBreakdown.Setup(statKey, value, colored, statItem.ShowVerbose);
            }
        }
    }
}
