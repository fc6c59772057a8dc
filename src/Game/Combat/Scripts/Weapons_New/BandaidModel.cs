/*
 * Spawns a health pickup. Init plays its effect and fixes the heal amount, so Config and Owner
 * must be set before Init. Trigger contacts are filtered by LayerMask and mapped to a
 * BaseDamageable, and a living target is healed. The model then releases itself and plays feedback
 * on that target.
 */
using System;
using Oblelin.Game.AI;
using Game.AI.Scripts;
using Game.Combat.Scripts.Skills;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player.Base;
using General.DataStructures;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Assertions;

namespace Game.Combat.Scripts.Weapons_New
{
public class BandaidModel : BaseModel, IReleasable<BandaidModel>
{
    public event Action<BandaidModel> ReleaseEvent;
    [SerializeField] private UnityEngine.VFX.VisualEffect m_bandaidVfx;
    public bool CanCollideByOwnerReleaseFlag { get; set; }
    public BandaidStashPassiveSkillConfig Config { get; set; }
    public LayerMask LayerMask { get; set; }
    private float m_healAmount;
    public MapNullable<BaseCharacterLogic> Owner { get; set; }

    public void Init()
    {
        m_bandaidVfx.Play();
        // Computed once here as the skill result times the owner's maximum health, so later
        // changes to max health do not change this heal.
        m_healAmount = SkillUtils.Calculate(Config, Owner, Config.HealMultiplier) * Owner.Value.HealthLogic.MaxValue;
    }

    protected void OnTriggerEnter(Collider other)
    {
        var colliderLayer = other.gameObject.layer;

        if (!IsValidLayer(colliderLayer))
        {
            return;
        }

        HandleCollision(other, transform.position);
    }
    protected bool IsValidLayer(int layerIndex)
    {
        // Example: layer 8 gives mask 256, and the AND equals 256 only when bit 8 of LayerMask is
        // set.
        var layerMask = 1 << layerIndex;
        return (LayerMask & layerMask) == layerMask;
    }

    private void PlayAndRelease(Transform target)
    {
        // Release runs first, stopping the effect and raising ReleaseEvent, before the heal sound
        // and optional pooled VFX play on the target.
        Release();
        Config.HealEvent.Post(target.gameObject);

        if (Config.HealVfx.IsNull)
        {
            return;
        }

        BehaviourPool<BaseVfx, BaseVfxPool>.Get((SelfManagedVfx)Config.HealVfx)
            .Pop()
            .Play(target);
    }

    private void Release()
    {
        CanCollideByOwnerReleaseFlag = false;
        m_bandaidVfx.Stop();
        ReleaseEvent?.Invoke(this);
    }

    private void TryHeal(BaseDamageable target)
    {
        target.Heal(m_healAmount);
        PlayAndRelease(target.transform);
    }

    protected void HandleCollision(Collider collider, Vector3 collisionPoint)
    {
        if (Map<Collider, BaseDamageable>.TryGetValue(collider, out var damageable) == false)
        {
            return;
        }

        // While the flag is false, the first contact with a mapped damageable only sets it and
        // heals nobody; a later contact heals.
        if (!CanCollideByOwnerReleaseFlag)
        {
            CanCollideByOwnerReleaseFlag = true;
            return;
        }

        if (!damageable.IsDead)
        {
            TryHeal(damageable);
        }
    }
}
}
