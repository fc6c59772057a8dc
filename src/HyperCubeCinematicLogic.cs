/*
 * Provides public hooks for a cinematic. One freezes Time.timeScale, one restores it to 1 and
 * deactivates this object, and one teleports the player to a serialized transform.
 */
using Game.General.Scripts.Player;
using UnityEngine;

public class HyperCubeCinematicLogic : MonoBehaviour
{
    [SerializeField] private Transform m_playerTeleportPosition;
    public void StopTime()
    {
        Time.timeScale = 0f;
    }

    public void ResumeTime()
    {
        Time.timeScale = 1f;
        gameObject.SetActive(false);
    }

    public void WarpPlayer()
    {

        var player = Oblelin.Engine.Singleton<GameData>.Instance.Player;
        if (player)
        {
            var characterController = player.GetComponent<PlayerCharacterLogic>().GetComponent<CharacterController>();
            // The CharacterController is disabled while the position is set, because an enabled
            // controller can override a direct change to the transform.
            characterController.enabled = false;
            player.transform.position = m_playerTeleportPosition.position;
            characterController.enabled = true;
        }
    }
}
