/*
 * Serves as the shared base for visitor behaviour tree actions. On awake it caches the visitor's
 * interaction, input, animation and controller components, and it snaps the visitor to the ground
 * both when an action starts and when it ends. It also gives subclasses a frame-rate-independent
 * turning helper that reports when a facing has been reached.
 */
using Oblelin.Game.Building.Interactions;
using Game.General.Scripts.Player;
using UnityEngine;
using Oblelin.Game.AI;
using UnityEngine.Assertions;


public abstract class BaseVisitorInteraction : CharacterAction<VisitorLogic>
{
    private const float RAY_OFFSET = 0.1f;
    private const float RAY_LENGTH = 1f;
    

    /// <summary>
    /// Turn rate in degrees per second.
    /// </summary>
    [SerializeField] protected float m_turnSpeed = 180.0f;
    
    protected VisitorDualInteractionLogic m_interactionLogic;
    protected VisitorInputLogic m_inputLogic;
    protected PlayerAnimationLogic m_animationLogic;
    protected CharacterController m_controller;
    
    /// <summary>
    /// Built from the Terrain, Default and MajorObject layers; only these are used for ground
    /// snapping.
    /// </summary>
    private int m_layerMask;
    
    public override void OnAwake()
    {
        base.OnAwake();
        
        m_interactionLogic = Character.DualInteractionLogic;
        m_inputLogic = Character.InputLogic as VisitorInputLogic;
        m_animationLogic = Character.GetComponent<PlayerAnimationLogic>();
        m_controller = Character.GetComponent<CharacterController>();
        m_layerMask = LayerMask.GetMask("Terrain", "Default","MajorObject");        
    }

    public override void OnStart()
    {
        base.OnStart();
        PlaceOnGround();
    }
    
    public override void OnEnd()
    {
        base.OnEnd();
        PlaceOnGround();
    }
    
    /// <summary>
    /// Casts from 0.1 units above the feet straight down for 1 unit, ignoring triggers, so ground
    /// found up to 0.9 units below is snapped to; on a miss, the position is left unchanged.
    /// </summary>
    private void PlaceOnGround()
    {
        if (Physics.Raycast(new Ray(transform.position + Vector3.up * RAY_OFFSET, -Vector3.up), out RaycastHit hitInfo, RAY_LENGTH, m_layerMask, QueryTriggerInteraction.Ignore))
        {
            transform.position = hitInfo.point;
        }
    }

    /// <summary>
    /// Faces along a direction; the caller supplies a direction on the ground plane for a level
    /// turn.
    /// </summary>
    protected bool RotateToward(Vector3 dir, float minAngle = 0.1f)
    {
        return RotateToward(Quaternion.LookRotation(dir), minAngle);
    }

    /// <summary>
    /// Turns by at most m_turnSpeed times deltaTime degrees per call and returns true once within
    /// minAngle degrees. At 180 degrees per second and 60 frames per second that is 3 degrees a
    /// frame, so a 90 degree turn takes about 30 frames.
    /// </summary>
    protected bool RotateToward(Quaternion target, float minAngle = 0.1f)
    {
        transform.rotation = Quaternion.RotateTowards(transform.rotation, target, m_turnSpeed * Time.deltaTime);
        return Quaternion.Angle(transform.rotation, target) <= minAngle;
    }
}
