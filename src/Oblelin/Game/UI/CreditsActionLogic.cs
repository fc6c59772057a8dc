/*
 * Pushes the credits screen with an instant transition, setting the game-end, back-to-title and
 * allow-skip flags to false through the push callback.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using static Oblelin.Engine.UI.UIManager;

namespace Oblelin.Game.UI
{
    public class CreditsActionLogic : ActionLogic
    {
        public override void ExecuteAction()
        {
            UIManager.Instance.Push<GameCreditScreen>(TransitionType.ShowInstant, screen =>
            {
                screen.SetGameEnd(false);
                screen.SetBackToTitleMenu(false);
                screen.SetAllowSkip(false);
            });
        }
    }
}
