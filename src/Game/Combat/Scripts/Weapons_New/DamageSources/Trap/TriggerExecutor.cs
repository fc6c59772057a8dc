/*
 * Spawns a pooled Trigger for each allowed Execute call and hands it the owner, position and
 * damage-handler factory supplied through the executor's properties. The remaining lifecycle
 * members do nothing, and CalculateCost returns the base cost unchanged.
 */
using System;
using Oblelin.Engine.General.Runtime.BitMasks;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  public class TriggerExecutor : IDamageSourceExecutor
  {
    public bool IsActive { get; set; }
    public bool IsAllowed { get; set; }
    public bool IsWait { get; set; }

    public BaseDamageDealerConfig DealerConfig { get; set; }

    public MapNullable<BaseCharacterLogic> Owner { get; set; }

    public LayerMask LayerMask { get; set; }

    public TargetBitMask TargetMask { get; set; }

    public Transform Transform { get; set; }

    public Action Finalize { get; set; }

    public Func<bool> CheckReload { get; set; }

    public Func<Vector3> GetTargetPoint { get; set; }

    public Func<DamageHandler> GetDamageHandler { get; set; }

    private TriggerConfig m_config;

    public TriggerExecutor(TriggerConfig config)
    {
      m_config = config;
    }

    public void Init()
    {
    }

    public bool Execute()
    {
      if (!IsAllowed)
      {
        return false;
      }

      if (IsWait)
      {
        return false;
      }

      // The owner and damage handler must be set before SetActive(true), because Trigger.OnEnable
      // reads the handler to report its weapon type.
      Trigger trigger = BehaviourPool<Trigger, TriggerPool>.Get(m_config.Prefab).Pop();
      trigger.Owner = Owner;

      trigger.transform.position = Transform.position;
      trigger.GetDamageHandler = GetDamageHandler;
      trigger.gameObject.SetActive(true);

      Finalize?.Invoke();

      // Execute returns false both when it is blocked and after it spawns a trigger.
      return false;
    }

    public void Reset()
    {
    }

    public void Destroy()
    {
    }

    public float CalculateCost(int baseCost)
    {
      return baseCost;
    }

    public void Update()
    {
    }
  }
}
