/*
 * Moves an AI character with a NavMeshAgent. When the agent reaches an off-mesh link, this code
 * takes over the transform and crosses the link in a straight line at agent speed, then hands
 * control back to the agent. ApplyCollisions, called by subclasses with a time step, pushes the
 * agent out of overlapping steering neighbours through NavMeshAgent.Move. Facing and direction are
 * left to subclasses.
 */
#nullable disable
namespace Oblelin.Game.AI
{
  using System;
  using global::Game.General.Scripts.Player.Base;
  using Unity.Mathematics;
  using UnityEngine;
  using UnityEngine.AI;
  using Oblelin.Engine;
  using float3 = Unity.Mathematics.float3;

  public abstract class AIMovementLogic : BaseMovementLogic
  {
    [SerializeField]
    protected NavMeshAgent m_agent;

    [SerializeField]
    protected LayerMask m_collisionMask;

    [SerializeField]
    protected float m_collisionRadius = 1f;

    [SerializeField]
    protected float m_ks = 7.5f;

    [SerializeField]
    Collider m_collider;

    const int MAX_COLLISION = 32;
    Collider[] m_colliders = new Collider[MAX_COLLISION];

    protected AIAnimationLogic m_animationLogic;
    protected Animator m_animator;
    protected bool m_followNavmesh;
    Vector3 m_linkDir;
    Vector3 m_linkDst;
    protected SteeringLogic m_steeringLogic;
    protected bool m_resumeOnLinkEnd;
    OffMeshLink m_link;
    public Collider Collider => m_collider;

    public NavMeshAgent Agent => m_agent;

    public AIAnimationLogic AnimationLogic => m_animationLogic;

    public bool Run { get; set; }

    public bool UpdateRotation { get; set; }

    public bool UpdatePosition { get; set; }

    public virtual float DirectionSmoothed { get; } = 0;

    /// <summary>
    /// Negative values are clamped, so -2 reaches the animation logic as 0.
    /// </summary>
    public override float SpeedMultiplier
    {
      set => m_animationLogic.SpeedMultiplier = Mathf.Max(0, value);
    }

    public virtual bool FollowNavmesh { get; set; } = false;

    public Vector3 ManualInput { get; set; }

    public bool DisableNeighborCollision { get; set; }

    public bool DisableAllCollisions { get; set; }

    public bool Backward { get; set; }

    public bool OnLink { get; private set; }
    public SteeringLogic SteeringLogic => m_steeringLogic;

    /// <summary>
    /// The agent moves the transform but never turns it, so facing comes only from this class and
    /// its subclasses.
    /// </summary>
    private void Awake()
    {
      m_animator = GetComponent<Animator>();
      m_animationLogic = GetComponent<AIAnimationLogic>();
      m_steeringLogic = GetComponent<SteeringLogic>();
      m_agent.updatePosition = true;
      m_agent.updateRotation = false;
      m_animator.updateMode = AnimatorUpdateMode.Normal;
    }

    private void Start()
    {
      Run = true;
      UpdateRotation = true;
      UpdatePosition = true;
      FollowNavmesh = false;
    }

    public abstract void SetDirection(Vector3 dir);

    public abstract void SetTargetDirection(Vector3 dir, bool lerp = true);

    public abstract void RotateToTargetWithSource(Transform sourceTransform, Vector3 targetPos, bool lerp = true);

    public abstract void SetTargetRotation(float angle = 0f, bool lerp = true);

    void Update()
    {
      // On first reaching a link, the agent's position updates are switched off and the link is
      // completed at once. The agent's nextPosition then holds the far end, which is stored as
      // m_linkDst before nextPosition is pulled back to the transform. FollowNavmesh is saved so
      // it can be restored when the crossing ends.
      if (!OnLink && m_agent.isOnOffMeshLink)
      {
        m_agent.updatePosition = false;
        m_agent.ActivateCurrentOffMeshLink(true);
        m_agent.CompleteOffMeshLink();
        m_linkDst = m_agent.nextPosition;
        m_agent.nextPosition = transform.position;
        m_linkDir = (m_linkDst - transform.position).XZ();
        m_resumeOnLinkEnd = FollowNavmesh;
        FollowNavmesh = false;
        OnLink = true;
        UpdateRotation = true;
        ManualInput = m_linkDir.normalized * m_agent.speed;
      }

      if (OnLink)
      {
        var newDir = (m_linkDst - transform.position).XZ();

        // The crossing ends when the flat direction to the end points against the starting
        // direction, meaning the end was passed, or when it is zero. The agent is then resynced to
        // the transform and, if it resumes navmesh following, given a velocity along the last
        // direction.
        if (Vector3.Dot(m_linkDir.normalized, newDir) < 0 || newDir.sqrMagnitude == 0)
        {
          OnLink = false;
          m_agent.nextPosition = transform.position;
          m_agent.updatePosition = true;
          FollowNavmesh = m_resumeOnLinkEnd;
          if (FollowNavmesh)
          {
            m_agent.velocity = m_agent.speed * Time.deltaTime * newDir.normalized;
          }
          ManualInput = Vector3.zero;
        }
        else
        {
          // Until then the transform moves straight toward the stored end at agent speed each
          // frame.
          ManualInput = newDir.normalized * m_agent.speed;
          transform.position += ManualInput * Time.deltaTime;
        }
      }
    }

    protected void ApplyCollisions(float dt)
    {
      if (DisableAllCollisions)
        return;

      // Pushes apply only while the m_followNavmesh field is false.
      if (!m_followNavmesh)
      {
        var units = m_steeringLogic.Neighbors;

        var neighborCount = units.Length;

        float3 dv = float3.zero;

        float3 dvPlayer = float3.zero;
        var mask = m_steeringLogic.CollisionMask.Value;

        float3 v = float3.zero;

        float3 position = transform.position;
        position.y = 0;

        for (int i = 0; i < neighborCount; ++i)
        {
          var other = units[i];

          // Skipped neighbours: this unit itself, those with collisions off, those on layer zero
          // or with any layer bit outside the mask, non-players when DisableNeighborCollision is
          // set, and any at the same flat position, which would mean dividing by a zero distance.
          if (other.Index == m_steeringLogic.GetIndex() || other.DisableCollision)
            continue;

          if (other.Layer == 0 || (other.Layer & mask) != other.Layer)
            continue;

          if (DisableNeighborCollision && !other.IsPlayer)
            continue;

          float3 otherPos = other.Position;
          otherPos.y = 0;

          if (math.all(position == otherPos))
            continue;

          var toNeighbor = otherPos - position;

          var toNeighborDistSq = math.lengthsq(toNeighbor);

          // Neighbours whose centres are at least the summed radii apart do not overlap and add
          // nothing.
          if (toNeighborDistSq >= (SteeringLogic.Radius + other.Radius) *
              (SteeringLogic.Radius + other.Radius))
            continue;

          var toNeighborDist = math.sqrt(toNeighborDistSq);

          // The gap is negative when overlapping, so the push points away from the neighbour:
          // radii 0.5 and 0.5 at distance 0.6 give 7.5 × −0.4 = −3 along the unit vector toward
          // it, which IMass then scales.
          float3 newDv = m_ks * (toNeighborDist - (SteeringLogic.Radius + other.Radius)) *
                         (toNeighbor / toNeighborDist);

          // The first overlapping player ends the loop, and its non-zero push replaces the summed
          // neighbour pushes below.
          if (other.IsPlayer)
          {
            dvPlayer += newDv * SteeringLogic.IMass;
            break;
          }
          else
            dv += newDv * SteeringLogic.IMass;
        }

        if (math.lengthsq(dvPlayer) > 0)
        {
          v += dvPlayer * dt;
        }
        else
        {
          v += dv * dt;
        }

        // v is a displacement, the push times dt, handed to NavMeshAgent.Move; for example 3 ×
        // 0.02 moves the agent 0.06 units in one step.
        m_agent.Move(v);
      }
    }
  }
}
