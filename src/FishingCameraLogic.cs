/*
 * Points the shared player-camera target at the fishing drone once fishing starts, and uses the
 * player while no drone is known. The drone and its logic component are looked up by tag when the
 * fishing-started event fires. While the drone is diving, the target holds the drone's last
 * non-diving position instead of following it down.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Fishing;
using UnityEngine;

public class FishingCameraLogic : PlayerCameraLogic
{
    const string CAMERA_TARGET_NAME = "FISHING_CAMERA_TARGET";

    GameObject m_fishingDrone;
    FishingDroneLogic m_fishingDroneLogic;

    Vector3 m_previousPosition;

    public override void Start()
    {
        base.Start();
        EventBus.AddListener(FishingEvents.FISHING_STARTED, OnFishingStarted);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        EventBus.RemoveListener(FishingEvents.FISHING_STARTED, OnFishingStarted);
    }

    protected override string GetCameraTargetName()
    {
        return CAMERA_TARGET_NAME;
    }

    protected override Vector3 GetCameraTarget()
    {
        if(m_fishingDrone && m_fishingDroneLogic)
        {
            var currentPosition = m_fishingDrone.transform.position;

            if (!m_fishingDroneLogic.IsDiving())
            {
                // This position is only updated while the drone is not diving, so its value
                // freezes at the moment a dive begins.
                m_previousPosition = currentPosition;
                return currentPosition;
            }

            return m_previousPosition;
        }
        else
        {
            return m_player.transform.position;
        }
    }

    private void OnFishingStarted()
    {
        m_fishingDrone = GameObject.FindGameObjectWithTag("FishingDrone");
        m_fishingDroneLogic = m_fishingDrone.GetComponentInChildren<FishingDroneLogic>();
    }
}
