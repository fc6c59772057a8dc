using Oblelin.Engine.ZoneManagement;
using UnityEngine;

/// <summary>
/// Script that handles the Logic Behind the Arrow Indicator, which directs the player towards the goal of a task.
/// Handles what type of arrow to show
/// Handles calculating of target position
/// Handles depth of arrow (distance away from player) based on
/// the direction it faces.
/// Attach to an empty gameobject as a parent to the arrow mesh.
/// </summary>
public class ArrowIndicatorLogic : MonoBehaviour
{
    [SerializeField] private GameObject m_arrow;
    [SerializeField] private Transform m_arrowIndicatorTarget;
    
    private GameObject m_player;
    private MeshRenderer m_arrowMeshRenderer;
    private Vector3 m_arrowTarget;
    private Color m_arrowColor;
    
    /// <summary>
    /// Rate factor for the depth lerp, scaled by frame time, so the arrow eases toward m_minZ or
    /// m_maxZ rather than snapping.
    /// </summary>
    private const float LERP_SPEED = 2f;
    /// <summary>
    /// Inside this flat distance from the player the arrow fades out instead of popping away.
    /// </summary>
    private const float MIN_TARGET_DISTANCE = 4f;
    /// <summary>
    /// Fading out runs five times faster than fading in, so the arrow clears quickly near the
    /// target and returns gently.
    /// </summary>
    private const float ARROW_FADE_OUT_SPEED = 5f;
    private const float ARROW_FADE_IN_SPEED = 1f;
    private const float MAX_ANGLE = 360f;
    /// <summary>
    /// Half-width in degrees of the yaw band around 0 where the arrow is pushed out to m_maxZ; with
    /// MAX_ANGLE 360 that band is above 300 or below 60.
    /// </summary>
    private const float ANGLE_OFFSET = 60f;
    [SerializeField] private float m_minZ = 1f;
    [SerializeField] private float m_maxZ = 2.5f;
    private ArrowIndicatorType m_arrowIndicatorType;

    public void SetArrowIndicatorType(ArrowIndicatorType arrowIndicatorType)
    {
        m_arrowIndicatorType = arrowIndicatorType;
    }

    private void Start()
    {
        // The player is spawned by the zone system after this object, so the parent is attached on
        // the creation event; LateUpdate retries if the event came before Start.
        Oblelin.Engine.Events.EventBus.AddListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
        m_arrowMeshRenderer = m_arrow.GetComponent<MeshRenderer>();
    }

    private void OnDestroy()
    {
        Oblelin.Engine.Events.EventBus.RemoveListener(ZoneObjectsSpawnSystemEvents.PLAYER_CREATED, OnPlayerCreated);
    }

    private void OnPlayerCreated()
    {
        Oblelin.Engine.Singleton<GameData>.Instance.TryGetPlayer(out m_player);
        // With no player found, the arrow is unparented rather than left on a stale transform.
        transform.parent = m_player? m_player.transform : null;
        transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Whether the arrow indicator should be shown for its current type.
    /// </summary>
    private bool ValidateArrowIndicator()
    {
        // Quest arrows are hidden during a mission, so a mission arrow and a quest arrow are not
        // shown together.
        switch (m_arrowIndicatorType)
        {
            case ArrowIndicatorType.Mission:
                return Oblelin.Engine.Singleton<GameData>.Instance.IsInMission;
            case ArrowIndicatorType.MainQuest:
                return Oblelin.Engine.Singleton<QuestManager>.Instance.IsTrackingMainQuest() && !Oblelin.Engine.Singleton<GameData>.Instance.IsInMission;
            case ArrowIndicatorType.SideQuest:
                return Oblelin.Engine.Singleton<QuestManager>.Instance.IsTrackingSideQuest() && !Oblelin.Engine.Singleton<GameData>.Instance.IsInMission;
            default:
                return false;
        }
    }

    private Transform GetNearestMarker()
    {
        GameObject targetMarker = null;
        
        switch (m_arrowIndicatorType)
        {
            case ArrowIndicatorType.Mission:
                // Reads the active mission without a null check; this runs only after
                // ValidateArrowIndicator has reported being in a mission.
                targetMarker = Oblelin.Engine.Singleton<GameData>.Instance.MissionState.ActiveMission.GetNearestMissionMarker();
                break;
            case ArrowIndicatorType.MainQuest:
                targetMarker = Oblelin.Engine.Singleton<QuestManager>.Instance.GetNearestQuestMarker(QuestCategory.MainQuest);
                break;
            case ArrowIndicatorType.SideQuest:
                targetMarker = Oblelin.Engine.Singleton<QuestManager>.Instance.GetNearestQuestMarker(QuestCategory.SideQuest);
                break;
        }

        return targetMarker != null ? targetMarker.transform : null;
    }

    private void LateUpdate()
    {
        //If arrow indicator should no be shown (for whichever reason), don't show the arrow!
        if (!ValidateArrowIndicator())
        {
            m_arrowMeshRenderer.enabled = false;
            return;
        }
        //We must wait for the player to spawn in (from the ZoneObjectSpawnSystem) before we can init this script!
        if (m_player == null)
        {
            // Fallback for when PLAYER_CREATED fired before this listener existed; the arrow stays
            // hidden until a later frame finds the player.
            Oblelin.Engine.Singleton<GameData>.Instance.TryGetPlayer(out m_player);
            transform.parent = m_player? m_player.transform : null;
            transform.localPosition = Vector3.zero;
            return;
        }
        m_arrowIndicatorTarget = GetNearestMarker();
        //Check if we should actually draw the arrow - probably because we don't have any target (mission) to go to
        if (m_arrowIndicatorTarget == null || m_arrowIndicatorTarget.position == Vector3.zero)
        {
            m_arrowMeshRenderer.enabled = false;
            return;
        }
        
        //To prevent the player from looking too low or high at target position, set y position of arrow indicator to player y (so arrow indicator doesn't look up or down!
        m_arrowTarget = m_arrowIndicatorTarget.position;
        // Flattening the target to the arrow's own height keeps LookAt a pure yaw rotation, which
        // the angle check below relies on.
        m_arrowTarget.y = transform.position.y;
        
        //Make arrow fade-in and -out if close to the target, so we don't have this 'pop-in/pop-out' behavior
        m_arrowColor = m_arrowMeshRenderer.material.color;
        // Distance is taken on the flattened target, so height differences do not delay the fade.
        if (Vector3.Distance(m_player.transform.position, m_arrowTarget) < MIN_TARGET_DISTANCE)
        {
            m_arrowColor.a -= Time.deltaTime * ARROW_FADE_OUT_SPEED;
            m_arrowColor.a = Mathf.Max(0, m_arrowColor.a);
            m_arrowMeshRenderer.material.color = m_arrowColor;
        }
        else if (m_arrowColor.a < 1)
        {
            m_arrowColor.a += Time.deltaTime * ARROW_FADE_IN_SPEED;
            m_arrowColor.a = Mathf.Min(1, m_arrowColor.a);
            m_arrowMeshRenderer.material.color = m_arrowColor;
        }

        //Make sure the arrow indicator is rendered.
        m_arrowMeshRenderer.enabled = true;
        //Make the arrow indicator face the target, so it points in the correct direction.
        transform.LookAt(m_arrowTarget);

        //Push the arrow further out while it faces within ANGLE_OFFSET degrees of 0, pull it closer otherwise
        var localTransform = m_arrow.transform.localPosition;
        float yEuler = transform.eulerAngles.y;
        // Euler yaw lies in 0 to 360, so the band around 0 needs two tests, one near each end of
        // the range.
        if (yEuler > (MAX_ANGLE) - ANGLE_OFFSET || yEuler < ANGLE_OFFSET)
        {
            var position = new Vector3(localTransform.x, localTransform.y, m_maxZ);
            // Lerp by frame time moves a fixed fraction each frame; at 60 fps and LERP_SPEED 2
            // about 3.3% of the remaining gap.
            localTransform = Vector3.Lerp(localTransform, position, Time.deltaTime * LERP_SPEED);
        }
        else
        {
            var position = new Vector3(localTransform.x, localTransform.y, m_minZ);
            localTransform = Vector3.Lerp(localTransform, position, Time.deltaTime * LERP_SPEED);
        }
        m_arrow.transform.localPosition = localTransform;
    }
}
