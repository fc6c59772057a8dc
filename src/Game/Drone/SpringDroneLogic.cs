/*
 * Sets up an armed spring drone. Init hands owner, threat source, masks and the damage getter to
 * the combat logic and makes that logic the rotation's target provider. Activation registers the
 * combat logic with the graph processor and listens for the owner's deal-damage events.
 * Deactivation undoes both and idles the weapon. Each Update picks Combat or Normal from whether a
 * target is held, then runs the processor.
 */
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Mastery;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.Weapons;
using Game.Drone.Models;
using Game.General.Scripts.Player.Base;
using UnityEngine;

namespace Game.Drone
{
  [NSubject]
  public class SpringDroneLogic : SpringDroneLogic<SpringDroneConfig, SpringDroneModel>
  {
    
  }
  
  public abstract class SpringDroneLogic<T, W> : BaseSpringDroneLogic<T, W>
    where T : SpringDroneConfig 
    where W : SpringDroneModel
  {
    public System.Func<DamageHandler> GetDamageHandler { get; set; }
    public ThreatSource ThreatSource { get; set; }
    
    public LayerMask LayerMask { get; set; }
    public TargetBitMask TargetMask { get; set; }

    public SpringDroneCombatLogic DroneCombatLogic => Model.DroneCombatLogic;

    public override void Init()
    {
      base.Init();

      // Lets the rotation logic's FaceToTarget aim at the point the combat logic chose.
      DroneRotateLogic.TargetProvider = DroneCombatLogic;

      DroneCombatLogic.Owner = Owner;
      DroneCombatLogic.GetDamageHandler = GetDamageHandler;
      DroneCombatLogic.ThreatSource = ThreatSource;
      DroneCombatLogic.LayerMask = LayerMask;
      DroneCombatLogic.TargetMask = TargetMask;
      // Called last, because combat Init copies the fields assigned above into its shooter.
      DroneCombatLogic.Init();
    }

    public override void Activate()
    {
      base.Activate();
      NTarget.Add(m_droneProcessor, DroneCombatLogic);
      Oblelin.Engine.Events.EventBus.WithContext(Owner).AddListener<Oblelin.Game.AI.BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, SetCombatState);

      
      IsActive = true;
    }

    public override void Deactivate()
    {
      // Guards repeated calls, so listener and processor removal run once per activation.
      if (!IsActive) return;
      
      base.Deactivate();
      // Idles the weapon before the combat logic leaves the processor, so the shooter gets a final
      // blocked update.
      DroneCombatLogic.WeaponIdle();
      NTarget.Remove(m_droneProcessor, DroneCombatLogic);
      Oblelin.Engine.Events.EventBus.WithContext(Owner).RemoveListener<Oblelin.Game.AI.BaseDamageEventArgs>(DamageEvent.DEAL_DAMAGE_EVENT, SetCombatState);
      
      IsActive = false;
    }

    public override void Update()
    {
      if (!IsActive) return;
      // Overwrites the state every frame. A Combat state set by SetCombatState lasts only until
      // the next Update unless a target is held.
      DroneState = DroneCombatLogic.HasAttackTarget ? DroneState.Combat : DroneState.Normal;
      m_droneProcessor.Process();
    }

    private void SetCombatState(Oblelin.Game.AI.BaseDamageEventArgs args)
    {
      DroneState = DroneState.Combat;
      // Hits without a weapon type enter combat without redirecting the drone's primary target.
      if (MasteryHandler.GetDamageSourceWeaponType(args.Source) == WeaponType.NONE) return;
      // Weapon hits make the damaged target primary. SearchTargets then prefers it while it lives
      // and stays in range.
      DroneCombatLogic.PrimaryAttackTarget = args.Damageable;
    }
  }
}
