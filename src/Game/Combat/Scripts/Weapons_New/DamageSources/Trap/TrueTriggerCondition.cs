/*
 * A trigger condition that always passes.
 */
using System;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  [Serializable]
  public class TrueTriggerCondition : BaseTriggerCondition
  {
    public override bool Check(Trigger trigger)
    {
      return true;
    }
  }
}
