/*
 * Action asset that asks the game state manager to switch to the game state chosen in the
 * inspector when executed.
 */
using Oblelin.Engine;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(GameStateActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(GameStateActionConfig))]
public class GameStateActionConfig : ActionConfig
{
    #region Fields

    [SerializeField]
    private GameState m_gameState;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        GameStateManager.Instance.SwitchState(m_gameState);
    }

    #endregion
}
