/*
 * Places the camera target m_forwardViewRange units ahead of the player along its facing
 * direction. With the default of 1.5, the target sits 1.5 units in front of the player.
 */
using UnityEngine;

public class DynamicPlayerCameraLogic : PlayerCameraLogic
{
    const string CAMERA_TARGET_NAME = "DYNAMIC_CAMERA_TARGET";

    [SerializeField] float m_forwardViewRange = 1.5f;

    protected override string GetCameraTargetName()
    {
        return CAMERA_TARGET_NAME;
    }

    protected override Vector3 GetCameraTarget()
    {
        return m_player.transform.position + m_player.transform.forward * m_forwardViewRange;
    }

}
