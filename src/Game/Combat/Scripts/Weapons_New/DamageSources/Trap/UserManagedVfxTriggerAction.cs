/*
 * A trigger action that plays or stops a user-managed VFX once. If no VFX is set, it does nothing.
 */
using System;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  [Serializable]
  public class UserManagedVfxTriggerAction : BaseTriggerAction
  {
    [SerializeField]
    private VfxAction m_action;

    [SerializeField]
    private UserManagedVfxNullable m_userManagedVfx;

    public override bool Run(Trigger trigger)
    {
      if (!m_userManagedVfx)
      {
        return false;
      }

      switch (m_action)
      {
        case VfxAction.PLAY:
        {
          m_userManagedVfx.Value.Play();

          break;
        }

        case VfxAction.STOP:
        {
          m_userManagedVfx.Value.Stop();

          break;
        }
      }

      // Returning false makes ExecuteAction call End right after this one step instead of waiting
      // frames.
      return false;
    }

    [Serializable]
    private enum VfxAction
    {
      PLAY,
      STOP
    }
  }
}
