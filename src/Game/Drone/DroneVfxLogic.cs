/*
 * Plays the drone's visual effects on graph calls. These are a one-shot interaction feedback, a
 * laser beam shown or hidden by toggling its object, and a resource node's disappearing particles.
 * The laser and node effects read the interactable currently selected by the interaction logic,
 * and do nothing when none is selected.
 */
using Oblelin.Game.Interactions;
using Oblelin.Game.ResourceNodes;
using Engine.NGraph.Runtime;
using UnityEngine;
using UnityEngine.VFX;

namespace Game.Drone
{
  [NSubject]
  public class DroneVfxLogic : MonoBehaviour
  {
    public DroneLogic DroneLogic { get; set; }
    public DroneInteractionLogic InteractionLogic { get; set; }
    
    [SerializeField]
    private VisualEffect m_interactionFeedbackVfx;
    
    [SerializeField]
    private VisualEffect m_laserBeamVfx;
    
    private const string DRONE_POS_PROPERTY = "Drone1_position";

    [NMethod]
    public void PlayInteractionFeedback()
    {
      m_interactionFeedbackVfx.Play();
    }
    
    [NMethod]
    public void PlayLaserBeam()
    {
      // Positions the beam before showing it, so it does not appear for a frame at its old
      // position.
      UpdateLaserBeam();
      m_laserBeamVfx.gameObject.SetActive(true);
    }

    [NMethod]
    public void StopLaserBeam()
    {
      m_laserBeamVfx.gameObject.SetActive(false);
    }

    [NMethod]
    public void UpdateLaserBeam()
    {
      if (InteractionLogic.SelectedInteractable == null) return;

      var targetPos = InteractionLogic.SelectedInteractable.transform.position;
      var direction = transform.position - targetPos;
      // targetPos plus (drone minus target) equals the drone's own position. So with the drone at
      // (0,0,0) and the target at (4,0,0), the property receives (0,0,0) while the beam object
      // sits at (4,0,0).
      var oppositeTargetPos = targetPos + direction;
      
      m_laserBeamVfx.transform.position = targetPos;
      m_laserBeamVfx.SetVector3(DRONE_POS_PROPERTY, oppositeTargetPos);
    }

    [NMethod]
    public void PlayInteractableVfx()
    {
      InteractableObject outiDrop = InteractionLogic.SelectedInteractable;
      if (outiDrop == null) return;
      
      // The particles are looked up on the interactable's container object; interactables without
      // a ResourceNodeVfxLogic there are skipped.
      ResourceNodeVfxLogic resourceNodeVfx = outiDrop.ContainerObject.GetComponent<ResourceNodeVfxLogic>();
      if (resourceNodeVfx == null) return;
      
      resourceNodeVfx.PlayDisappearingParticles();
    }
  }
}
