/*
 * Scene action that activates, deactivates or teleports the player object held by GameData,
 * depending on the inspector-set action type. ExecuteAction runs the chosen step at once, or
 * starts a coroutine that first waits for the delay when the delay is positive.
 */
using System.Collections;
using UnityEngine;
using Oblelin.Engine;
using Game.General.Scripts.Player;

/// <summary>
/// For anything player related
/// </summary>
public class PlayerActionLogic : ActionLogic
{
    [SerializeField]
    private PlayerActionType m_playerActionType;

    [SerializeField]
    private Vector3 m_position = default;

    [SerializeField]
    private float m_delay = default;

    public Vector3 Position => m_position;

    public override void ExecuteAction()
    {
        // A delay of 0 or less skips the coroutine and runs in the same call. A delay of 1.5 waits
        // 1.5 seconds of scaled time before running the step.
        if (m_delay > 0)
        {
            StartCoroutine(DelayExecuteAction());
            return;
        }

        ExecuteActionImpl();
    }

    private IEnumerator DelayExecuteAction()
    {
        yield return new WaitForSeconds(m_delay);

        ExecuteActionImpl();
    }

    private void ExecuteActionImpl()
    {
        // Action type values not listed in this switch do nothing.
        switch (m_playerActionType)
        {
            case PlayerActionType.ActivatePlayer:
                ActivatePlayer();
                break;
            case PlayerActionType.DeactivatePlayer:
                DeactivatePlayer();
                break;
            case PlayerActionType.TeleportPlayer:
                TeleportPlayer();
                break;
        }
    }

    public void ActivatePlayer()
    {
        GameData.Instance.Player.SetActive(true);
    }

    public void DeactivatePlayer()
    {
        GameData.Instance.Player.SetActive(false);
    }

    /// <summary>
    /// Instantly teleport player
    /// </summary>
    public void TeleportPlayer()
    {
        GameObject playerObject = GameData.Instance.Player;
        // When GameData has no player object, the teleport is skipped with no message.
        if (playerObject)
        {
            CharacterController characterController = playerObject.GetComponent<PlayerCharacterLogic>().GetComponent<CharacterController>();
            // The CharacterController is turned off while the transform is moved, because an
            // enabled controller can override a direct position change. It is turned back on
            // straight after.
            characterController.enabled = false;
            playerObject.transform.position = m_position;
            characterController.enabled = true;
        }
    }
}
