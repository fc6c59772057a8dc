/*
 * Binds an ISelectionList to a fixed, inspector-assigned array of buttons instead of creating
 * them. Setting data makes each button's click select its own position in the list, and subscribes
 * to the list's select event to update every button's highlight. Releasing data clears the
 * buttons, removes their click listeners and unsubscribes.
 */
using Oblelin.Engine;
using System;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class OblelinStaticSelectionGroup : DataWidget<ISelectionList>
    {
        [SerializeField]
        private OblelinSelectionButton[] m_buttons;

        private Action<OblelinSelectionButton, int> m_setupOverride;

        public void SetSetupOverride(Action<OblelinSelectionButton, int> setupOverride)
        {
            m_setupOverride = setupOverride;
        }

        protected override void OnDataSet(ISelectionList data)
        {
            // A size mismatch is only logged; every button is still set up below.
            if(Data.Count != m_buttons.Length)
            {
                Debug.LogError("List size doesnt match button count");
            }

            for(int i = 0; i < m_buttons.Length; i++)
            {
                var instance = m_buttons[i];
                // Without an override, the buttons get no content from the data; only their
                // selected state and click handler are set.
                if(m_setupOverride != null)
                {
                    m_setupOverride.Invoke(instance, i);
                }

                instance.SetSelected(Data.SelectedIndex == i);
                m_buttons[i].OnClick.AddListener(() =>
                {
                    // The button's array position is looked up when it is clicked, and that
                    // position is what gets selected.
                    Data.Select(m_buttons.IndexOf(instance));
                });
            }
            Data.OnSelect += OnSelectElement;
        }
        protected override void OnDataRelease(ISelectionList data)
        {
            for (int i = 0; i < m_buttons.Length; i++)
            {
                var button = m_buttons[i];
                button.IClear();
                // This removes every listener on the button's click event, including any added
                // outside this class.
                button.OnClick.RemoveAllListeners();
            }

            Data.OnSelect -= OnSelectElement;
        }

        private void OnSelectElement(int index, bool instant)
        {
            for (int i = 0; i < m_buttons.Length; i++)
            {
                m_buttons[i].SetSelected(i == index, instant);
            }
        }
    }
}
