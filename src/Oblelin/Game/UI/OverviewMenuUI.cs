/*
 * Category menu that maps each Category to a screen and keeps the category buttons, the selection
 * list and the UI screen stack in step. Button clicks, input shortcuts and public calls all go
 * through m_categorySelection, whose OnSelect handlers open the matching screen through SetScreen
 * and highlight the button at the selected index. A negative index is treated as deselection and
 * closes the category screen. m_characterPanelIndex remembers which OverviewMainUI tab to open and
 * is also written by that screen whenever its tab changes.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;
using Oblelin.Game.UI.Promotion;
using Oblelin.Game.UI.Quest;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class OverviewMenuUI : UIScreen
    {
        public enum Category
        {
            Overview,
            Character,
            Promotion,
            Quest,
            Handbook
        }

        #region Serialized Field

        /// <summary>
        /// Indexed by Category value: the button at index i stands for the category at position i
        /// in EnumTraits&lt;Category&gt;.Values, which the highlight loop and OnSelectCategory both
        /// rely on.
        /// </summary>
        [SerializeField]
        [EnumArray(typeof(Category))]
        private OblelinSelectionButton[] m_categoryButtons;

        #endregion

        #region Runtime Data

        private SelectionList<Category> m_categorySelection;
        private OverviewMainUI.TabIndex m_characterPanelIndex;
        /// <summary>
        /// OnDisable does not remove the click listeners, so this flag keeps repeated enables from
        /// adding a second copy of each.
        /// </summary>
        private bool m_categoryListenersAdded;

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            m_categorySelection = new SelectionList<Category>(EnumTraits<Category>.Values);
            m_categorySelection.OnSelect += OnSelectCategory;
            // Selection is refused while the UI manager is busy, matching the busy check in
            // OnSelectCategory.
            m_categorySelection.CanSelect = () => !UIManager.Instance.IsBusy;
            // Runs for every selection change; a negative index matches no button, so all
            // highlights clear on deselection.
            m_categorySelection.OnSelect += (index, instant) =>
            {
                for (int i = 0; i < m_categoryButtons.Length; i++)
                {
                    m_categoryButtons[i].SetSelected(index == i);
                }
            };
        }

        #endregion

        protected override void RegisterShortcuts()
        {
            AddShortcut(InputManager.UI.Overview, () => { SelectOrCloseCategory(Category.Overview);  });
            // The three character shortcuts do not toggle via SelectOrCloseCategory;
            // OpenCharacterScreen decides between opening, switching tabs and closing.
            AddShortcut(InputManager.UI.Character, () => { OpenCharacterScreen(OverviewMainUI.TabIndex.Overview);  });
            AddShortcut(InputManager.UI.Loadout, () => { OpenCharacterScreen(OverviewMainUI.TabIndex.Loadout);});
            AddShortcut(InputManager.UI.SkillTree, () => { OpenCharacterScreen(OverviewMainUI.TabIndex.SkillTree);  });
            AddShortcut(InputManager.UI.Promotion, () => { SelectOrCloseCategory(Category.Promotion);  });
            AddShortcut(InputManager.UI.QuestOverviewUI, () => { SelectOrCloseCategory(Category.Quest);  });
            AddShortcut(InputManager.UI.Handbook, () => { SelectOrCloseCategory(Category.Handbook);  });
        }

        protected override void OnOpen()
        {
            base.OnOpen();
        }

        void OnEnable()
        {
            if (m_categoryListenersAdded)
            {
                return;
            }

            m_categoryListenersAdded = true;
            for (int i = 0; i < m_categoryButtons.Length; i++)
            {
                // Copies the loop variable so each lambda captures its own index instead of the
                // final value of i.
                int index = i;
                m_categoryButtons[i].OnClick.AddListener(() => { m_categorySelection.Select(index); });
            }
        }

        void OnDisable()
        {
            // Deselecting on disable clears the highlights and runs the close path of
            // OnSelectCategory.
            m_categorySelection.Deselect();
        }

        public void Select(Category category, bool instant = false)
        {
            m_categorySelection.Select(category, instant);
        }

        /// <summary>
        /// Three outcomes: not open remembers the tab and opens the screen; open on another tab
        /// re-runs Setup on the new tab; open on the same tab returns to MainHUD. For example,
        /// pressing Loadout twice opens and then closes it.
        /// </summary>
        public void OpenCharacterScreen(OverviewMainUI.TabIndex tabIndex)
        {
            if (!IsOpened(Category.Character))
            {
                m_characterPanelIndex = tabIndex;
                Select(Category.Character, false);
                return;
            }

            // The cast is backed by IsOpened(Category.Character) above, which confirmed
            // OverviewMainUI is the current screen.
            if (m_characterPanelIndex != tabIndex)
            {
                ((UIManager.Instance.CurrentScreen as OverviewMainUI)).Setup(GameData.Instance.PlayerEntity,
                    tabIndex);
                m_characterPanelIndex = tabIndex;
                return;
            }

            UIManager.Instance.PopBackTo<MainHUD>();
        }

        /// <summary>
        /// Checks only the topmost screen, so a category screen buried under another counts as not
        /// open.
        /// </summary>
        private bool IsOpened(Category category)
        {
            switch (category)
            {
                case Category.Overview:
                    return UIManager.IsCurrent<OverviewEntranceUI>();

                case Category.Character:
                    return UIManager.IsCurrent<OverviewMainUI>();

                case Category.Promotion:
                    return UIManager.IsCurrent<PromotionScreenUI>();
                
                case Category.Quest:
                    return UIManager.IsCurrent<QuestUI>();
                
                case Category.Handbook:
                    return UIManager.IsCurrent<HandbookMainUI>();

                default:
                    return false;
            }
        }

        /// <summary>
        /// Toggle for shortcuts: a second press of the same category deselects it, which closes the
        /// screen through OnSelectCategory.
        /// </summary>
        private void SelectOrCloseCategory(Category category)
        {
            if (IsOpened(category))
            {
                m_categorySelection.Deselect(false);
            }
            else
            {
                m_categorySelection.Select(category);
            }
        }

        private void OnSelectCategory(int index, bool instant)
        {
            if (UIManager.Instance.IsBusy)
            {
                return;
            }

            if (index < 0)
            {
                // If the menu is topmost it is popped; if it is somewhere below, everything is
                // popped back to MainHUD.
                if (UIManager.Instance.CurrentScreen == this)
                {
                    UIManager.Instance.PopScreen(instant);
                }
                else if (UIManager.Instance.IsOpen<OverviewMenuUI>())
                {
                    UIManager.Instance.PopBackTo<MainHUD>(instant);
                }

                return;
            }

            // Maps the index back to a category by position in EnumTraits<Category>.Values, the
            // same order the selection list was built from.
            switch (EnumTraits<Category>.Values[index])
            {
                case Category.Overview:
                    SetScreen<OverviewEntranceUI>(instant);
                    break;
                
                case Category.Character:
                    SetScreen<OverviewMainUI>(instant, window =>
                    {
                        // Always opens on the player entity with the remembered tab.
                        window.Setup(GameData.Instance.PlayerEntity, m_characterPanelIndex);
                    });
                    break;

                case Category.Promotion:
                    SetScreen<PromotionScreenUI>(instant);
                    break;
                
                case Category.Quest:
                    SetScreen<QuestUI>(instant);
                    break;
                case Category.Handbook:
                    SetScreen<HandbookMainUI>(instant);
                    break;
            }
        }

        private void SetScreen<T>(bool instant, Action<T> onOpen = null, Action onClose = null)
            where T : UIScreen
        {
            // Already showing the requested screen type, so nothing is pushed or switched.
            if (UIManager.Instance.CurrentScreen is T)
            {
                return;
            }

            // From the menu the screen is pushed on top without hiding the menu unless instant;
            // from any other screen it replaces the current one. In both cases the cancel override
            // deselects the category, which closes it through OnSelectCategory.
            if (UIManager.Instance.CurrentScreen is OverviewMenuUI)
            {
                UIManager.Instance.Push<T>(instant ? TransitionType.Instant : TransitionType.DontHide, screen =>
                {
                    screen.SetCancelOverride(() =>
                    {
                        screen.PlayScreenCancelSfx();
                        m_categorySelection.Deselect(instant);
                    });
                    onOpen?.Invoke(screen);
                }, () => { onClose?.Invoke(); });
            }
            else
            {
                UIManager.Instance.SwitchScreen<T>(instant, screen =>
                {
                    onOpen?.Invoke(screen);
                    screen.SetCancelOverride(() =>
                    {
                        screen.PlayScreenCancelSfx();
                        m_categorySelection.Deselect(false);
                    });
                });
            }
        }

        /// <summary>
        /// Same as OpenCharacterPanel with the Overview tab.
        /// </summary>
        public void OpenOverviewPanel()
        {
            SetCharacterPanelIndex(OverviewMainUI.TabIndex.Overview);
            m_categorySelection.Select(Category.Character);
        }

        public void OpenCharacterPanel(OverviewMainUI.TabIndex characterPanelIndex)
        {
            SetCharacterPanelIndex(characterPanelIndex);
            m_categorySelection.Select(Category.Character);
        }

        /// <summary>
        /// Only stores the tab; it takes effect the next time the Character category opens or
        /// OpenCharacterScreen compares against it.
        /// </summary>
        public void SetCharacterPanelIndex(OverviewMainUI.TabIndex characterPanelIndex)
        {
            m_characterPanelIndex = characterPanelIndex;
        }
    }
}
