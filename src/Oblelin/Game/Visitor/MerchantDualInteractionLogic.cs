/*
 * Treats the interactable's on/off flag as the merchant's selling state and broadcasts that state
 * on the event bus. SetInteractor sets the flag and raises start- or stop-selling. OnEnable and
 * OnDisable raise the same events only while the flag is on, so listeners also see a selling
 * merchant appear or vanish.
 */
using Oblelin.Engine.Events;
using Oblelin.Game.Interactions;
using Game.General.Scripts.Player;
using JetBrains.Annotations;
using UnityEngine;


namespace Oblelin.Game.Visitor
{
  public class MerchantDualInteractionLogic : VisitorDualInteractionLogic
  {
    [SerializeField]
    private InteractableObject m_interactable;

    public bool IsCurrentlySelling() => this.m_interactable.IsInteractable;

    public void SetInteractor(bool isActive)
    {
      this.m_interactable.IsInteractable = isActive;
      // Dispatches on every call, even when the flag already had this value.
      if (isActive)
      {
        EventBus.Dispatch<MerchantDualInteractionLogic>(MerchantEvents.ON_MERCHANT_START_SELLING, this);
      }
      else
      {
        EventBus.Dispatch<MerchantDualInteractionLogic>(MerchantEvents.ON_MERCHANT_STOP_SELLING, this);
      }
    }

    private void OnEnable()
    {
      if (!this.m_interactable.IsInteractable)
        return;
      EventBus.Dispatch<MerchantDualInteractionLogic>(MerchantEvents.ON_MERCHANT_START_SELLING, this);
    }

    private void OnDisable()
    {
      if (!this.m_interactable.IsInteractable)
        return;
      EventBus.Dispatch<MerchantDualInteractionLogic>(MerchantEvents.ON_MERCHANT_STOP_SELLING, this);
    }
  }
}
