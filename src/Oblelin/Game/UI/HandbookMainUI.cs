/*
 * Runs the handbook screen. It has one tab for each handbook type that has data, a subtype
 * selector, a scrolling list of item grids grouped by subtype, and detail and preview panels for
 * the selected item. Enabling the screen rebuilds the tabs. Choosing a tab calls RefreshContents,
 * which fills the content list through DisplayHandbookContents, using that type's subtype enum.
 * Each subtype gets a subtitle and a grid with its own selection list. Selecting an item clears
 * the selection in the other grids. Running section heights are passed to the click scroller,
 * which keeps the subtype selector and the scroll position in step.
 */
using Oblelin.Engine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class HandbookMainUI : UIScreen, IUICustomEventProvider
    {
        [SerializeField] private OblelinButton m_backButton = null;
        [SerializeField] private OblelinSelectionGroup m_tabGroup = null;
        [SerializeField] private OblelinSelectionGroup m_itemSubtypeGroup = null;
        [SerializeField] private HandbookItemViewDispatcher m_detailInfoPanel = null;
        [SerializeField] private HandbookItemViewDispatcher m_previewPanel = null;
        [SerializeField] private ListView m_contentListView = null;
        [SerializeField] private OblelinSelectionGroup m_itemGridGroupPrefab = null;
        [SerializeField] private LabelView m_subtitlePrefab = null;
        [SerializeField] private HandbookSelectionListClickScroller m_handbookSelectionListClickScroller = null;

        private enum UIState
        {
            ShowPreview = 1 << 20,
        }

        public Type AdditionalEvents => typeof(UIState);

        /// <summary>
        /// Each entry maps a type to a dictionary keyed by that type's subtype enum.
        /// DisplayHandbookContents casts it to Dictionary&lt;TSubtype, ICollection&gt;, so the enum
        /// picked in RefreshContents must match the key type that is stored.
        /// </summary>
        private Dictionary<HandbookTypeEnum, System.Collections.IDictionary> m_nonEmptyTypeData = null;
        private SelectionList<HandbookTypeEnum> m_tabSelection = new SelectionList<HandbookTypeEnum>();
        private List<ISelectionList> m_itemGridSelectionLists = new List<ISelectionList>();
        /// <summary>
        /// Maps each item to the index of its grid's selection list, so OnSelectItem knows which
        /// grid to leave selected.
        /// </summary>
        private Dictionary<HandbookItemData, int> m_itemGridReverseLookupDict = new Dictionary<HandbookItemData, int>();
        private bool m_showPreview = false;

        private void OnBackButtonClicked()
        {
            // The button acts only while this screen is the current one, so a click under another
            // screen does nothing.
            if (UIManager.Instance.CurrentScreen == this)
            {
                OnCancel();
            }
        }

        private void OnEnable()
        {
            m_backButton.OnClick.AddListener(OnBackButtonClicked);
            // The detail panel and the preview flag are reset on every enable, before the tabs are
            // rebuilt.
            m_detailInfoPanel.Clear(true, AnimationFactory.None);
            m_showPreview = false;
            m_dispatcher.Dispatch((UIEventMask)UIState.ShowPreview, m_showPreview, false);

            Setup();
        }

        private void OnDisable()
        {
            m_backButton.OnClick.RemoveListener(OnBackButtonClicked);
        }

        public void Setup()
        {
            m_nonEmptyTypeData = HandbookDataConfiguration.Instance.GetNonEmptyTypeData();

            // Each type has a different subtype; populate it when a title is selected
            m_tabSelection = new SelectionList<HandbookTypeEnum>(
                m_nonEmptyTypeData.Keys, RefreshContents, false
            );
            m_tabSelection.SetSetupOverride(SetupTab);
            m_tabSelection.SelectFirst(false);

            m_tabGroup.Setup(m_tabSelection);
        }

        private void SetupTab(Component tabComponent, HandbookTypeEnum tab)
        {
            tabComponent.ISetup(GetTabLocalization(tab));
        }

        private LocalizedString GetTabLocalization(HandbookTypeEnum tab)
        {
            // The key is built from the enum name: Creature gives UI/ui_handbook_type_Creature.
            return (LocalizedString)$"UI/ui_handbook_type_{tab}";
        }

        private LocalizedString GetSubtypeLocalization(Enum tab)
        {
            return (LocalizedString)$"UI/ui_handbook_subtype_{tab}";
        }

        /// <summary>
        /// Each known tab is paired with its own subtype enum. Any other value clears the content
        /// instead.
        /// </summary>
        private void RefreshContents(HandbookTypeEnum tab, bool instant)
        {
            switch (tab)
            {
                case HandbookTypeEnum.Creature:
                    DisplayHandbookContents<HandbookCreatureSubtype>(HandbookTypeEnum.Creature);
                    break;
                case HandbookTypeEnum.Company:
                    DisplayHandbookContents<HandbookCompanySubtype>(HandbookTypeEnum.Company);
                    break;
                case HandbookTypeEnum.Character:
                    DisplayHandbookContents<HandbookCharacterSubtype>(HandbookTypeEnum.Character);
                    break;
                case HandbookTypeEnum.Equipment:
                    DisplayHandbookContents<HandbookEquipmentSubtype>(HandbookTypeEnum.Equipment);
                    break;
                case HandbookTypeEnum.Tutorial:
                    DisplayHandbookContents<HandbookTutorialSubtype>(HandbookTypeEnum.Tutorial);
                    break;
                case HandbookTypeEnum.Journal:
                    DisplayHandbookContents<HandbookJournalSubtype>(HandbookTypeEnum.Journal);
                    break;
                default:
                    DisplayEmptyContents();
                    break;
            }
        }

        private void DisplayEmptyContents()
        {
            m_contentListView.Clear();
            m_itemGridSelectionLists.Clear();
            m_itemSubtypeGroup.Setup(null);
            m_detailInfoPanel.Clear(true, AnimationFactory.None);
        }

        private async void DisplayHandbookContents<TSubtype>(HandbookTypeEnum handbookType) where TSubtype : Enum
        {
            // The subtype selection's own callback does nothing. Jumping to a subtype is left to
            // the click scroller, which is set up with this list below.
            SelectionList<TSubtype> subTypeSelection = new SelectionList<TSubtype>(
                ((Dictionary<TSubtype, ICollection>)m_nonEmptyTypeData[handbookType]).Keys,
                (subtype, instance) =>
                {
                },
                false);
            subTypeSelection.SetSetupOverride((component, subtype) => component.ISetup(GetSubtypeLocalization(subtype)));
            subTypeSelection.SelectFirst(false);

            m_itemSubtypeGroup.Setup(subTypeSelection);
            // The scroller sizes its height table from this list's count, so it is set up before
            // the heights are tagged in the loop.
            m_handbookSelectionListClickScroller.Setup(subTypeSelection);
            m_contentListView.Clear();
            m_itemGridSelectionLists.Clear();

            // totalHeight is the running top offset of the next section: the subtitle height plus
            // the grid height for each subtype before it.
            float totalHeight = 0f;
            var subtypeDict = ((Dictionary<TSubtype, ICollection>)m_nonEmptyTypeData[handbookType]);
            var keys = subtypeDict.Keys;
            int subtypeCount = 0;
            foreach(var subtype in keys)
            {
                // The offset is tagged before this section's heights are added, so subtype 0
                // starts at 0.
                m_handbookSelectionListClickScroller.TagNavigationRect(subtypeCount, totalHeight);

                var itemDataList = subtypeDict[subtype];
                m_contentListView.Add<LabelView>(m_subtitlePrefab).Setup(GetSubtypeLocalization(subtype));
                // Heights are read from the prefabs, not from the spawned instances.
                totalHeight += m_subtitlePrefab.gameObject.GetComponent<LayoutElement>().preferredHeight;

                var gridGroup = m_contentListView.Add<OblelinSelectionGroup>(m_itemGridGroupPrefab);
                List<HandbookItemData> items = new List<HandbookItemData>();
                foreach(var itemData in itemDataList)
                {
                    HandbookItemData item = new HandbookItemData(handbookType, itemData);
                    items.Add(item);
                    // subtypeCount equals the index that this grid's selection list gets in
                    // m_itemGridSelectionLists.
                    m_itemGridReverseLookupDict[item] = subtypeCount;
                }

                totalHeight += GetHeightOfGridGroup(itemDataList.Count);

                var itemSelection = new SelectionList<HandbookItemData>(
                    items,
                    OnSelectItem,
                    false);
                itemSelection.SetSetupOverride((component, itemData) => component.ISetup(itemData));
                m_itemGridSelectionLists.Add(itemSelection);

                gridGroup.Setup(itemSelection);

                ++subtypeCount;
            }

            m_handbookSelectionListClickScroller.TagNavigationRect(subtypeCount, totalHeight);

            // scroll viewport updated
            await Task.Yield();

            // Because the method is async void, this part runs after the call has already returned
            // to RefreshContents.
            m_handbookSelectionListClickScroller.SetTotalHeight(totalHeight);

            // This guards against a type with no subtypes.
            if (m_itemGridSelectionLists.Count > 0)
            {
                m_itemGridSelectionLists[0].SelectFirst(false);
            }
        }

        /// <summary>
        /// constraintCount is treated as the number of columns. Example: 7 items in 3 columns, a
        /// cell height of 100, spacing of 10 and padding of 5 and 5 give 3 rows, so 300 + 20 + 10 =
        /// 330.
        /// </summary>
        private float GetHeightOfGridGroup(int itemSlotCount)
        {
            if (itemSlotCount <= 0)
            {
                // Zero items return 0, which avoids a negative spacing term when there are zero
                // rows.
                return 0f;
            }

            var gridGroup = m_itemGridGroupPrefab.gameObject.GetComponent<GridLayoutGroup>();
            int constraintCount = gridGroup.constraintCount;
            int rowCount = Mathf.CeilToInt((float)itemSlotCount / (float)constraintCount);

            return (gridGroup.cellSize.y) * rowCount +
                (rowCount - 1) * gridGroup.spacing.y +
                gridGroup.padding.top +
                gridGroup.padding.bottom;
        }

        private void OnSelectItem(HandbookItemData itemData, bool instance)
        {
            m_detailInfoPanel.Setup(itemData);
            m_previewPanel.Setup(itemData);

            // Find out the currently selected category
            // Deselect other categories on other lists
            if (m_itemGridReverseLookupDict.TryGetValue(itemData, out int currentIndex))
            {
                for (int i = 0; i < m_itemGridSelectionLists.Count; ++i)
                {
                    if (i != currentIndex)
                    {
                        m_itemGridSelectionLists[i].Deselect(false);
                    }
                }
            }
        }
    }
}
