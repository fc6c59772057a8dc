/*
 * An action that keeps its action list waiting, one frame per Run, while the area holds any
 * damageable.
 */
using System;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  [Serializable]
  public class WhileInAreaTriggerAction : BaseTriggerAction
  {
    [SerializeField]
    private TriggerAreaComponent m_areaComponent;

    public override bool Run(Trigger trigger)
    {
      return m_areaComponent.Damageables.Count > 0;
    }
  }
}
