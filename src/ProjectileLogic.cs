/*
 * Moves a spawned projectile forward and applies damage through its DamageDealer when it hits
 * something on its layer mask. Setup must be called right after instantiation, before Start reads
 * m_projectileSpeed to set the rigidbody velocity. Setup also rolls the damage, schedules a timed
 * destroy from range and speed, and makes the sphere collider a trigger for piercing shots.
 * Destroy-on-hit projectiles end on their first collision and spawn a detonation object, while
 * piercing ones pass through as triggers and lose damage on each hit.
 */
using Fracturing;
using Oblelin.Game.AI;
using UnityEngine;

[RequireComponent(typeof(DamageDealer))]
public class ProjectileLogic : MonoBehaviour
{
    private Rigidbody m_rigidBody;

    [SerializeField] private GameObject m_detonationObject;
    [SerializeField] private ProjectileDHandler m_dHandler = new ProjectileDHandler();
    private GameObject m_source;
    private int m_damage;
    private float m_projectileSpeed;
    /// <summary>
    /// -1 sets every bit, so before Setup the mask matches all layers.
    /// </summary>
    private LayerMask m_layerMask = -1;
    private RangedWeaponImpactType m_rangedWeaponImpactType;
    private float m_pierceDamageReductionPerHit;
    private DamageDealer m_damageDealer;
    private SphereCollider m_sphereCollider;

    public void Setup(GameObject source, int minDamage, int maxDamage, float projectileSpeed,
                      float projectileRange, LayerMask layerMask,
                      RangedWeaponImpactType impactType = RangedWeaponImpactType.DestroyOnHit, 
                      float reductionPerHit = 0f, bool isSourcePlayer = false)
    {
        m_source = source;
        // Integer Random.Range excludes the upper bound, hence the +1: 25 and 30 give a value from
        // 25 to 30 inclusive.
        m_damage = Random.Range(minDamage, maxDamage + 1);
        m_projectileSpeed = projectileSpeed;
        m_layerMask = layerMask;
        m_rangedWeaponImpactType = impactType;
        m_pierceDamageReductionPerHit = reductionPerHit;
        
        // The lifetime is range divided by speed, e.g. 30 / 20 = 1.5 s. A range of 0 leaves the
        // projectile alive until it hits something.
        if (projectileRange > 0f)
            Destroy(gameObject, projectileRange / projectileSpeed);

        m_sphereCollider = GetComponent<SphereCollider>();

        if (m_rangedWeaponImpactType == RangedWeaponImpactType.Piercing && m_sphereCollider)
        {
            m_sphereCollider.isTrigger = true;
        }
    }

    private void Awake()
    {
        m_damageDealer = GetComponent<DamageDealer>();
    }

    private void Start()
    {
        m_rigidBody = GetComponent<Rigidbody>();
        m_rigidBody.velocity = transform.forward * m_projectileSpeed;
    }

    private void HandleCollision(Collider collider, Vector3 hitPoint, Vector3 normal)
    {
        m_damageDealer.DealTo(collider, owner: m_source ? m_source.GetComponentInParent<Game.General.Scripts.Player.Base.BaseCharacterLogic>() : null);
    }

    private void OnImpact(Collider collider, Vector3 hitPoint, Vector3 normal)
    {
        if (m_rangedWeaponImpactType == RangedWeaponImpactType.DestroyOnHit)
        {
            if (m_detonationObject)
            {
                Destroy(Instantiate(m_detonationObject, hitPoint, Quaternion.LookRotation(normal)), 3f);
            }

            Destroy(gameObject);
        }
        else if (m_rangedWeaponImpactType == RangedWeaponImpactType.Piercing)
        {
            // The reduction is a percentage: 30 damage at 20 per hit becomes 30 - 6 = 24, and the
            // floor keeps the damage at least 1.
            m_damage = (int)(m_damage - m_damage * m_pierceDamageReductionPerHit * 0.01f);
            m_damage = Mathf.Max(m_damage, 1);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        var contact = collision.GetContact(0);

        // Damage applies only to layers in the mask, but OnImpact runs for any collision, so a
        // destroy-on-hit projectile also ends on other layers.
        if(((m_layerMask.value & (1 << collision.gameObject.layer)) != 0))
        {
            HandleCollision(collision.collider, contact.point, contact.normal);
        }

        OnImpact(collision.collider, contact.point, contact.normal);
    }

    private void OnTriggerEnter(Collider other)
    {
        
        if(m_sphereCollider != null && m_sphereCollider.isTrigger && ((m_layerMask.value & (1 << other.gameObject.layer)) != 0))
        {
            // Triggers give no contact point, so the projectile's position and its reversed
            // forward are used as the hit point and normal.
            HandleCollision(other, transform.position, -transform.forward);

            OnImpact(other, transform.position, -transform.forward);
        }
    }
}
