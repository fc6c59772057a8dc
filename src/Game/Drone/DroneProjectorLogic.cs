/*
 * Shows a sprite on a projector visual in response to event-bus messages, and places the
 * projection relative to the drone every frame. Sprite events show or hide the image directly.
 * Actor events show the actor's icon and remember that actor. A later cancel hides the image only
 * if it names the same actor; cancels for other actors are ignored. Placement is skipped until
 * both Config and FollowTarget are set.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Dialog;
using UnityEngine;

namespace Game.Drone
{
  public class DroneProjectorLogic : MonoBehaviour
  {
    [SerializeField]
    private GameObject m_projectorVisual;
    
    [SerializeField]
    private SpriteRenderer m_projectorImage;
    
    [SerializeField]
    private Transform m_projectionTransform;
    
    private LiteDialogActor m_displayingActor;
    
    public DroneProjectorConfig Config { private get; set; }
    public Transform FollowTarget { private get; set; }

    private void Awake()
    {
      m_projectorVisual.SetActive(false);
    }

    private void OnEnable()
    {
      EventBus.AddListener<Sprite>(DroneEvents.DRONE_PROJECT_SPRITE, SetProjector);
      EventBus.AddListener<LiteDialogActor>(DroneEvents.DRONE_PROJECT_ACTOR, DisplayActor);
      EventBus.AddListener<LiteDialogActor>(DroneEvents.DRONE_CANCEL_PROJECT_ACTOR, CancelDisplayActor);
    }

    private void OnDisable()
    {
      EventBus.RemoveListener<Sprite>(DroneEvents.DRONE_PROJECT_SPRITE, SetProjector);
      EventBus.RemoveListener<LiteDialogActor>(DroneEvents.DRONE_PROJECT_ACTOR, DisplayActor);
      EventBus.RemoveListener<LiteDialogActor>(DroneEvents.DRONE_CANCEL_PROJECT_ACTOR, CancelDisplayActor);
    }

    private void LateUpdate()
    {
      if (Config == null || FollowTarget == null) return;

      // Offsets from the drone by ProjectionDistance along forward, rotated by
      // ProjectionDirectionAngle about the vertical axis. For example, angle 90 and distance 2 put
      // the projection 2 units along world +X.
      var target = transform.position + Quaternion.Euler(0, Config.ProjectionDirectionAngle, 0) * (Vector3.forward * Config.ProjectionDistance);
      // Height follows the target plus ProjectionHeight, not the drone's own height.
      target.y = FollowTarget.position.y + Config.ProjectionHeight;

      m_projectionTransform.position = target;
      m_projectionTransform.rotation = Quaternion.Euler(Config.Pitch, Config.Yaw, 0);
    }

    private void SetProjector(Sprite projection)
    {
      if (projection == null)
      {
        m_projectorVisual.SetActive(false);
        m_displayingActor = null;
        return;
      }

      m_projectorImage.sprite = projection;
      m_projectorVisual.SetActive(true);
    }

    private void DisplayActor(LiteDialogActor actor)
    {
      if (actor != null) SetProjector(actor.Icon);
      else SetProjector(null);
      
      // Set after SetProjector, because a null actor makes SetProjector clear this field; it ends
      // up null in that case either way.
      m_displayingActor = actor;
    }

    private void CancelDisplayActor(LiteDialogActor actor)
    {
      if (m_displayingActor == actor)
      {
        SetProjector(null);
        m_displayingActor = null;
      }
    }
  }
}
