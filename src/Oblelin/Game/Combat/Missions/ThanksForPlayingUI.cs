/*
 * Shows a closing screen with either a demo layout or a full layout, chosen before it appears. The
 * demo layout has buy and quit buttons, and the full layout has a description and one main button.
 * The main button's click listener is attached while the screen is shown and removed when it is
 * hidden. A click on it pops the UI back to the main HUD and starts the mission's complete-result
 * sequence.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public class ThanksForPlayingUI : UIScreen
    {
        [SerializeField] private OblelinButton m_button;
        [SerializeField] private OblelinButton m_demoBuyGameButton;
        [SerializeField] private OblelinButton m_demoQuitButton;
        [SerializeField] private TextMeshProUGUI m_descriptionText;
        [SerializeField] private TextMeshProUGUI m_demoDescriptionText;
        [SerializeField] private GameObject m_demoBackground;


        /// <summary>
        /// Overridden with no body, so cancel input triggers nothing on this screen.
        /// </summary>
        protected override void OnCancel()
        {
        }

        public void OnButtonClicked()
        {
            // Hide the Thanks For Playing screen
            UIScreen currentScreen = UIManager.Instance.CurrentScreen;
            // The pop runs only when this screen is on top, so a click after another screen was
            // pushed leaves that screen in place.
            if (currentScreen is ThanksForPlayingUI)
                UIManager.Instance.PopBackTo<MainHUD>(false);

            // Start the complete mission logic
            if (MissionLogic.Instance)
                MissionLogic.Instance.StartMissionObjectiveResultSequence(MissionStatus.Complete, 0.0f, true);
        }

        public void OnDemoBuyGameButtonClicked()
        {
            // Opens a store page URL through the platform's URL handler.
            Application.OpenURL("steam://openurl/https://store.steampowered.com/app/1963520/Oblelin_Enterprises/");
        }

        public void OnDemoQuitButtonClicked()
        {
            Application.Quit();
        }

        protected override void OnBeforeShow()
        {
            // Because show is fixed at false, the demo widgets are always hidden and the full
            // description and button are always shown.
            bool show = false;

            // Demo
            m_demoDescriptionText.gameObject.SetActive(show);
            m_demoBuyGameButton.gameObject.SetActive(show);
            m_demoQuitButton.gameObject.SetActive(show);
            m_demoBackground.SetActive(show);

            // Full
            m_descriptionText.gameObject.SetActive(!show);
            m_button.gameObject.SetActive(!show);
        }

        protected override void OnShown()
        {
            m_button.OnClick.AddListener(OnButtonClicked);
        }

        protected override void OnHidden()
        {
            m_button.OnClick.RemoveListener(OnButtonClicked);
        }
    }
}
