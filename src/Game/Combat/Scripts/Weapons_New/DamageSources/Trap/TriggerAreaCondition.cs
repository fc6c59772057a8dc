/*
 * A trigger condition that passes while the given area component holds at least one damageable.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  [Serializable]
  public class TriggerAreaCondition : BaseTriggerCondition
  {
    [SerializeField]
    private TriggerAreaComponent m_areaComponent;

    public override bool Check(Trigger trigger)
    {
      return m_areaComponent.Damageables.Count > 0;
    }
  }
}
