/*
 * Tracks which live damageables are inside this object's trigger collider during the current
 * physics step. FixedUpdate empties the collections just before Unity's trigger callbacks run, and
 * OnTriggerEnter/OnTriggerStay then refill them. The list and set therefore hold the occupants of
 * the latest step.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using General.DataStructures;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
  [RequireComponent(typeof(Collider))]
  public class TriggerAreaComponent : MonoBehaviour
  {
    [SerializeField]
    private Collider m_collider;

    [SerializeField]
    private LayerMask m_layerMask;

    [SerializeField]
    private TargetBitMask m_targetMask;

    /// <summary>
    /// The list keeps insertion order for iteration, and the parallel set rejects a damageable that
    /// appears again through another of its colliders.
    /// </summary>
    private List<BaseDamageable> m_damageables = new List<BaseDamageable>();
    private HashSet<BaseDamageable> m_damageableSet = new HashSet<BaseDamageable>();
    public List<BaseDamageable> Damageables => m_damageables;

    public HashSet<BaseDamageable> DamageableSet => m_damageableSet;

    private void OnDisable()
    {
      m_damageables.Clear();
      m_damageableSet.Clear();
    }

    private void OnTriggerEnter(Collider other)
    {
      // Enter is forwarded to Stay so a collider is counted in the same step it arrives.
      OnTriggerStay(other);
    }

    private void OnTriggerStay(Collider other)
    {
      if (!IsValidLayer(other.gameObject.layer))
      {
        return;
      }

      if (!Map<Collider, BaseDamageable>.Contains(other))
      {
        return;
      }

      BaseDamageable damageable = Map<Collider, BaseDamageable>.Get(other);

      // Dead damageables, and those whose target mask is outside m_targetMask, are left out.
      if (damageable.IsDead || m_targetMask.NotContains(damageable.TargetMask))
      {
        return;
      }

      if (m_damageableSet.Add(damageable))
      {
        m_damageables.Add(damageable);
      }
    }

    private void FixedUpdate()
    {
      m_damageables.Clear();
      m_damageableSet.Clear();
    }

    private bool IsValidLayer(int layerIndex)
    {
      // For example, layer 8 gives bit 256, which must be set in m_layerMask.
      int layerBit = 1 << layerIndex;

      return (m_layerMask & layerBit) == layerBit;
    }
  }
}
