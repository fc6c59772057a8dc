/*
 * Finds an attack target on a timer and drives a shooter toward it. A search keeps a living
 * primary target while it is within AttackRadius. Otherwise it picks the lowest-health threatened
 * target in range from ThreatSource. Shoot aims the muzzle at the stored point and lets the
 * shooter fire only while the drone's heading is close enough, and GetTarget exposes the same
 * point to rotation logic. Init must run after Config, Owner, masks and the damage-handler getter
 * are set, because it copies them into a newly created shooter.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons.Shooter;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using UnityEngine;

namespace Game.Drone
{
  [NSubject]
  public class SpringDroneCombatLogic : MonoBehaviour, ITargetProvider
  {
    public SpringDroneCombatConfig Config { get; set; }
    public Func<DamageHandler> GetDamageHandler { get; set; }
    public MapNullable<BaseCharacterLogic> Owner { get; set; }
    
    public ThreatSource ThreatSource { get; set; }
    
    public LayerMask LayerMask { get; set; }
    public TargetBitMask TargetMask { get; set; }
    
    public BaseDamageable PrimaryAttackTarget { get; set; }
    
    public Vector3 AttackTarget { get; set; }
    public bool HasAttackTarget { get; set; }

    [SerializeField]
    private Transform m_out;

    private Shooter m_shooter;
    private float m_searchTimer;
    
    public bool IsShooterEnable { get; set; } = true;

    public void Init()
    {
      m_shooter = Config.ShooterConfig.Create();
      m_shooter.Owner = Owner;
      m_shooter.GetDamageHandler = GetDamageHandler;
      m_shooter.Transform = m_out;
      m_shooter.LayerMask = LayerMask;
      m_shooter.TargetMask = TargetMask;
      m_shooter.Init();

      // Starting at the full interval makes the first search happen one interval after Init.
      m_searchTimer = Config.SearchInterval;
    }

    public void Update()
    {
      m_searchTimer -= Time.deltaTime;
      if (m_searchTimer > 0) return;
      
      SearchTargets();
      m_searchTimer = Config.SearchInterval;
    }

    public void SearchTargets()
    {
      // Cleared first, so with no valid candidate the drone drops its target; AttackTarget keeps
      // its last value.
      HasAttackTarget = false;

      // Primary attack target is valid.
      if (PrimaryAttackTarget != null && !PrimaryAttackTarget.IsDead &&
          GetTargetDistance(PrimaryAttackTarget.transform) < Config.AttackRadius)
      {
        HasAttackTarget = true;
        AttackTarget = PrimaryAttackTarget.transform.position;
        return;
      }
      
      // Keeps the weakest candidate in range. Healths 50, 20 and 30 pick the 20, and on ties the
      // earlier one stays because the test uses >=. AttackTarget is a position snapshot that holds
      // until the next search.
      var minHealth = float.MaxValue;
      for (var i = 0; i < ThreatSource.Threateneds.Count; i++)
      {
        var target = ThreatSource.Threateneds[i];
        if (target.Damageable.Health >= minHealth) continue;
        if (GetTargetDistance(target.transform) > Config.AttackRadius) continue;
        
        minHealth = target.Damageable.Health;
        HasAttackTarget = true;
        AttackTarget = target.transform.position;
      }
    }
    
    [NMethod]
    public void Shoot()
    {
      if (Owner.IsNull() || !HasAttackTarget) return;

      var toTarget = AttackTarget - transform.position;
      // Adds AimingVerticalOffset to the aim, matching the offset rotation logic uses in
      // FaceToTarget.
      toTarget.y += Config.AimingVerticalOffset;
      m_out.rotation = Quaternion.LookRotation(toTarget);

      // The facing test compares yaw only: the flattened direction against the drone's yaw. Height
      // differences never block firing.
      var q = Quaternion.LookRotation(toTarget.XZ().normalized);
      var angleToTarget = Quaternion.Angle(Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0), q);

      // A disabled shooter still receives an update, with NONE, rather than being skipped.
      if (!IsShooterEnable)
      {
        m_shooter.Update(ShooterAction.NONE);
        return;
      }

      // Fires only when facing within TargetFaceAngle; otherwise it is blocked while the drone turns.
      if (angleToTarget <= Config.TargetFaceAngle)
        m_shooter.Update(ShooterAction.ACTIVE);
      else
        m_shooter.Update(ShooterAction.BLOCKED);
    }
    
    [NMethod]
    public void WeaponIdle()
    {
      // Sends BLOCKED so the shooter stops firing while still being updated.
      m_shooter.Update(ShooterAction.BLOCKED);
    }
    
    public bool GetTarget(out Vector3 target)
    {
      target = AttackTarget;
      return HasAttackTarget;
    }

    public Transform GetInteractionTarget()
    {
      // This provider has no interaction target, so the rotation logic's interaction modes do
      // nothing with it.
      return null;
    }

    private float GetTargetDistance(Transform target)
    {
      var targetPos = target.position;
      // Ignores height difference; a target 3 units up and 4 across counts as 4 away.
      targetPos.y = transform.position.y;
      return Vector3.Distance(transform.position, targetPos);
    }
  }
}
