/*
 * Lists the recipes a provider offers for one building and reports the chosen one through
 * OnProductionConfigSelected. Setup stores the provider, building, optional filter and optional
 * priority function, then builds the list. Recipes are filtered, then sorted by priority when
 * given, else by rarity, level and English name. Locked recipes marked HideIfLocked are dropped.
 * Rows can be made draggable, and Create supplies pooled rows of the plain prefab.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI.Production
{
    public class ProductionSelectUI : UIWidget, IUIElement
    {
        /// <summary>
        /// Orders by result rarity, then level (both ascending), then a culture-sensitive compare
        /// of English item names.
        /// </summary>
        private class TempCraftRecipeCompare : IComparer<ProductionConfig>
        {
            public int Compare(ProductionConfig x, ProductionConfig y)
            {
                var rst1 = x.FirstResultItem;
                var rst2 = y.FirstResultItem;

                if (rst1.Rarity != rst2.Rarity)
                {
                    return ((int)rst1.Rarity < (int)rst2.Rarity) ? -1 : 1;
                }

                if (rst1.Level != rst2.Level)
                {
                    return (rst1.Level < rst2.Level) ? -1 : 1;
                }
                

                var name1 = rst1.Config.ItemGeneralInfo.Name.GetEnglishString();
                var name2 = rst2.Config.ItemGeneralInfo.Name.GetEnglishString();

                return string.Compare(name1, name2);
            }
        }

        [SerializeField]
        private ProductionSelectorItemUI m_productItemPrefab;
        [SerializeField]
        private ProductionSelectorItemUI m_productItemDraggablePrefab;
        [SerializeField]
        private ListView m_listView;
        [SerializeField]
        private bool m_allowDrag;
        [SerializeField]
        private ProductionProcessStatusUI.ProductionType m_productionType;

        private IComparer<ProductionConfig> m_craftRecipesComparer = new TempCraftRecipeCompare();

        private IProductionProductsProvider m_productsProvider = null;
        private Entity m_buildingEntity;
        private Func<ProductionConfig, bool> m_isDataShown = null;
        private Func<ProductionConfig, int> m_requestPriorityFunc = null;

        /// <summary>
        /// Raised by ConfirmProduction when a row is clicked; Clear removes all subscribers.
        /// </summary>
        public event Action<ProductionConfig> OnProductionConfigSelected;

        public RectTransform RectTransform => transform as RectTransform;

        public void Clear()
        {
            // Clears the rows first, then drops all selection subscribers.
            ClearList();

            OnProductionConfigSelected = null;
        }

        public void Setup(IProductionProductsProvider dataProvider, Entity building
            , Func<ProductionConfig, bool> isDataShown = null, Func<ProductionConfig, int> requestPriorityFunc = null)
        {
            m_productsProvider = dataProvider;
            m_buildingEntity = building;

            m_isDataShown = isDataShown;
            m_requestPriorityFunc = requestPriorityFunc;

            RefreshList();
        }

        /// <summary>
        /// Rebuilds all rows from the provider's current products.
        /// </summary>
        public void RefreshList()
        {
            ClearList();
            var dataList = m_productsProvider.AllProducts;

            var showDataList = new List<ProductionConfig>();

            foreach (var data in dataList)
            {
                // A null filter shows every recipe.
                if (m_isDataShown == null || (m_isDataShown != null && m_isDataShown(data)))
                {
                    showDataList.Add(data);
                }
            }

            if (m_requestPriorityFunc != null)
            {
                showDataList.Sort((ProductionConfig x, ProductionConfig y) =>
                {
                    // Higher priority comes first; equal priorities fall back to the rarity, level
                    // and name order.
                    int result = m_requestPriorityFunc(y) - m_requestPriorityFunc(x);
                    if (result == 0)
                    {
                        return m_craftRecipesComparer.Compare(x, y);
                    }

                    return result;
                });
            }
            else if (m_craftRecipesComparer != null)
            {
                showDataList.Sort(m_craftRecipesComparer);
            }

            foreach (var data in showDataList)
            {
                // Locked recipes are skipped only when flagged HideIfLocked; other locked ones
                // still appear.
                if (!data.UnlockRequirements.AreAllRequirementsMet() && data.HideIfLocked)
                {
                    continue;
                }

                var productItem = m_listView.Add<ProductionSelectorItemUI>(m_productItemPrefab);
                productItem.Setup((data, m_buildingEntity, m_productionType), m_requestPriorityFunc);
                productItem.OnProductionItemClicked += ConfirmProduction;

                // The draggable wrapper is set up for each row, because pooled rows may already carry
                // a DraggableItem set up for another recipe; SetDraggable reuses it.
                if (m_allowDrag)
                {
                    var draggableElement = new PoolElement<ProductionSelectorItemUI, ProductionConfig>(m_productItemDraggablePrefab, data, SetupSelectorItem);

                    DraggableItem.SetDraggable(productItem, data, null, null, null, null, draggableElement);
                }
            }
        }

        private void SetupSelectorItem(ProductionSelectorItemUI ui, ProductionConfig data)
        {
            ui.Setup((data, m_buildingEntity, m_productionType));
        }

        /// <summary>
        /// Each row is cleared before the list is emptied, so old rows drop their own state.
        /// </summary>
        public void ClearList()
        {
            for (int i = 0; i < m_listView.Count; i++)
            {
                if (m_listView[i] is ProductionSelectorItemUI ui)
                {
                    ui.Clear();
                }
            }

            m_listView.Clear();
        }

        public void ConfirmProduction(ProductionConfig productionConfig)
        {
            OnProductionConfigSelected?.Invoke(productionConfig);
        }

        /// <summary>
        /// Returns a pooled instance of the non-draggable prefab under the given parent.
        /// </summary>
        public IUIElementInstance Create(Transform parent)
        {
            return new PoolElementInstance<ProductionSelectorItemUI>(UIPool.Instance.Get(m_productItemPrefab, parent));
        }
    }
}
