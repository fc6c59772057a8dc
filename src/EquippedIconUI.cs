/*
 * Drives an equipped-item icon. SetHead swaps the sprite, and SetStates dispatches three boolean
 * UI events from the private IconState flags exposed through AdditionalEvents. By default only the
 * check shows.
 */
using System;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

public class EquippedIconUI : UIWidget, IUICustomEventProvider
{
  [SerializeField]
  private Image m_head;

  public Type AdditionalEvents => typeof(IconState);

  public void SetHead(Sprite head)
  {
    m_head.sprite = head;
  }

  public void SetStates(bool showCheck = true, bool showNumber = false, bool isPrimary = false)
  {
    m_dispatcher.Dispatch((UIEventMask)IconState.ShowCheck, showCheck);
    m_dispatcher.Dispatch((UIEventMask)IconState.ShowNumber, showNumber);
    m_dispatcher.Dispatch((UIEventMask)IconState.Primary, isPrimary);
  }

  private enum IconState
  {
    ShowCheck = 1 << 19,
    ShowNumber = 1 << 20,
    Primary = 1 << 21
  }
}
