/*
 * Holds health and aggro settings shared by the enemy types. It configures the damageable search
 * on Awake and offers a closest-target lookup. OnDeathEvent routes to the virtual Die, so subclass
 * cleanup runs before the object is destroyed.
 */
using System.Collections.Generic;
using Oblelin.Engine.General.Runtime.BitMasks;
using Oblelin.Game.AI;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

public class PrototypeEnemyLogic : MonoBehaviour
{
    [SerializeField]
    private float m_health = 200f;
    
    private float m_maxHealth;

    [SerializeField]
    protected float m_aggroRange = 10f;
    [SerializeField]
    protected float m_looseAggroRange = 15f;

    [SerializeField]
    protected DamageableSearch m_damageableSearch;

    [SerializeField]
    protected ThreatManager m_threatManager;

    [SerializeField]
    private LayerMask m_targetLayerMask;

    [SerializeField]
    private TargetBitMask m_targetBitMask;

    public float GetHealth()
    {
        return m_health;
    }

    public float GetHealthPercentage()
    {
        return 100f * (m_health / m_maxHealth);
    }

    public void SetHealth(float health)
    {
        m_health = health;
    }

    private void Awake()
    {
        // The starting health becomes the maximum, so 50 of 200 reports 25 percent.
        m_maxHealth = m_health;

        m_damageableSearch.LayerMask = m_targetLayerMask;
        m_damageableSearch.TargetMask = m_targetBitMask;
    }

    public void OnDeathEvent()
    {
        Die();
    }

    protected GameObject GetClosestTarget()
    {
        // Searches the full 360 degrees within aggro range and compares squared distances. It
        // returns null when no candidate is found.
        IList<BaseDamageable> possibleTargets = m_damageableSearch.GetTargets(transform.position, 360f, m_aggroRange);
        GameObject target = null;
        float dist = Mathf.Infinity;

        foreach (BaseDamageable damageable in possibleTargets)
        {
            float minDist = (damageable.transform.position - transform.position).sqrMagnitude;
            if (minDist < dist)
            {
                dist = minDist;
                target = damageable.gameObject;
            }
        }

        return target;
    }

    protected virtual void Die()
    {
        Destroy(gameObject);
    }
}
