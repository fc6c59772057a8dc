/*
 * Runs a resource collection reveal as an awaitable UI flow. It fills a list with the collected
 * items, keeping equipment entries for the reveal, and waits for the reveal button before
 * uncovering them one by one. It then shows the collected state and a press-any-key prompt until a
 * key is pressed, hides, and raises COLLECTION_MISSION_COMPLETED. A new call cancels and awaits
 * the previous run first.
 */
using System.Collections.Generic;

using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Game;
using Oblelin.Game.Item;

using UnityEngine;

using System.Threading;
using System.Threading.Tasks;
using Oblelin.Game.Input;
using System;
using Oblelin.Engine.GeneralECS.Common;
using Sirenix.Serialization;

namespace Oblelin.Game.UI
{
    public class WorldMapResourceCollectUI : UIWidget, IUICustomEventProvider
    {
        enum Triggers
        {
            /// <summary>
            /// Dispatcher event made known through AdditionalEvents; it is switched off at the
            /// start and on after the reveal.
            /// </summary>
            ItemCollected = 1 << 20,
        }

        [SerializeField] private ListView m_resourceList;
        [SerializeField] private DataReceiver<ItemQuantity> m_itemPrefab;
        [SerializeField] private OblelinButton m_revealButton;
        [SerializeField] private UIWidget m_pressAnyKeyToContinueWidget;

        private IUIProcess m_currentProcess = UICancellationScope.Empty;
        private List<ConcealableUI> m_hiddenItems = new List<ConcealableUI>(10);

        Type IUICustomEventProvider.AdditionalEvents => typeof(Triggers);

        public async Task DoResourceCollect(List<ItemQuantity> items, CancellationToken cancellationToken)
        {
            await m_currentProcess.CancelWait();

            using var cancelScope = new UICancellationScope(cancellationToken);
            {
                m_currentProcess = cancelScope;
                m_resourceList.Clear();
                m_hiddenItems.Clear();

                // Resets the collected state and hides the prompt before showing, so a repeated
                // run starts from the same look.
                await m_dispatcher.Dispatch(Triggers.ItemCollected, false, true, cancellationToken);

                await m_pressAnyKeyToContinueWidget.SetVisibility(false, true);

                // Show runs while the entries are added and is awaited afterwards.
                var showTask = Show(cancelScope.Token);

                for (int i = 0; i < items.Count; i++)
                {
                    var itemQuantity = items[i];

                    var item = m_resourceList.Add(m_itemPrefab);
                    item.Setup(itemQuantity);

                    var concealable = item.GetComponentInChildren<ConcealableUI>();
                    // Every entry's concealable gets IsEquipment as its first argument, but only
                    // equipment entries are kept for the reveal.
                    if (itemQuantity.IsEquipment)
                    {
                        m_hiddenItems.Add(concealable);
                    }

                    await concealable.Set(itemQuantity.IsEquipment, true, cancelScope.Token);
                }

                await showTask;

                m_revealButton.Interactable = true;
                await UITaskUtils.WaitForUnityEvent(m_revealButton.OnClick, cancelScope.Token);

                m_revealButton.Interactable = false;

                // Reveals run in list order, each awaited before the next begins.
                for (int i = 0; i < m_hiddenItems.Count; i++)
                {
                    await m_hiddenItems[i].Reveal(false, cancelScope.Token);
                }

                m_hiddenItems.Clear();

                // Ties a scope to the AnyKey input and the outer token. The wait below ends once
                // that token is cancelled, so a key press ends the screen.
                using var anyKeyScope = new UICancellationScope(InputManager.UI.AnyKey, cancelScope.Token);
                await Task.WhenAll(m_dispatcher.Dispatch(Triggers.ItemCollected, true, false, anyKeyScope.Token), m_pressAnyKeyToContinueWidget.SetVisibility(true, true, anyKeyScope.Token));
                await UITaskUtils.WaitUntil(() => anyKeyScope.Token.IsCancellationRequested);

                await Hide(cancelScope.Token);

                EventBus.Dispatch(CollectionMissionEvents.COLLECTION_MISSION_COMPLETED);
            }
        }
    }
}
