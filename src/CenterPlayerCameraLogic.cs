/*
 * Keeps the shared player-camera target directly on the player's position, under its own target
 * object name.
 */
using UnityEngine;

public class CenterPlayerCameraLogic : PlayerCameraLogic
{
    const string CAMERA_TARGET_NAME = "CENTER_CAMERA_TARGET";

    protected override string GetCameraTargetName()
    {
        return CAMERA_TARGET_NAME;
    }

    protected override Vector3 GetCameraTarget()
    {
        return m_player.transform.position;
    }
}
