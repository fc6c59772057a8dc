/*
 * Asset config for triggers; Trigger instances are spawned from a pool by the TriggerExecutor that
 * CreateExecutor returns, not by Create.
 */
using System;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  [CreateAssetMenu(fileName = "TriggerConfig", menuName = "Weapons/DamageSources/Trap/TriggerConfig", order = 0)]
  public class TriggerConfig : BaseDamageSourceConfig
  {
    [SerializeField]
    private Trigger m_prefab;

    public Trigger Prefab => m_prefab;

    public override BaseDamageSource Create(GameObject gameObject)
    {
      throw new NotSupportedException("Triggers are created through their executor.");
    }

    public override IDamageSourceExecutor CreateExecutor()
    {
      return new TriggerExecutor(this);
    }
  }
}
