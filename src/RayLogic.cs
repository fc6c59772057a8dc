/*
 * Fires an instant ray effect. Setup rolls the damage, points the line renderer from start to end,
 * reads the material's unlit color and casts at once, dealing damage to each hit in order of
 * distance. Piercing rays continue with damage cut by a percentage per hit, while destroy-on-hit
 * rays stop at the first hit and shorten the drawn line to it. Update then fades the line and
 * destroys the object once it is fully transparent.
 */
using UnityEngine;
using Fracturing;
using Oblelin.Game.AI;
using Game.General.Scripts.Player.Base;

[RequireComponent(typeof(DamageDealer))]
public class RayLogic : MonoBehaviour
{
    private const string UNLIT_COLOR = "_UnlitColor";
    private const float ALPHA_DECREASE = 0.01f;

    private LineRenderer m_lineRenderer;
    private Material m_material;
    private Color m_color;
    [SerializeField] private ProjectileDHandler m_dHandler = new ProjectileDHandler();
    private int m_damage;
    private RangedWeaponImpactType m_rangedWeaponImpactType;
    private float m_pierceDamageReductionPerHit;
    private DamageDealer m_damageDealer;

    public void Setup(Vector3 startPoint, Vector3 endPoint, float range, int minDamage, int maxDamage,
        RangedWeaponImpactType impactType, float reductionPerHit)
    {
        // The +1 makes the integer roll include maxDamage, e.g. 25 to 30 inclusive.
        m_damage = Random.Range(minDamage, maxDamage + 1);
        m_rangedWeaponImpactType = impactType;
        m_pierceDamageReductionPerHit = reductionPerHit;
        m_damageDealer = GetComponent<DamageDealer>();
        m_lineRenderer = GetComponent<LineRenderer>();
        m_lineRenderer.SetPosition(0, startPoint);
        m_lineRenderer.SetPosition(1, endPoint);
        m_material = m_lineRenderer.material;
        m_color = m_material.GetColor(UNLIT_COLOR);
        RayCast(startPoint, endPoint, range);
    }

    private void RayCast(Vector3 startPoint, Vector3 endPoint, float range)
    {
        var direction = endPoint - startPoint;
        // RaycastAll uses every layer and returns hits in no set order, so the hits are sorted by
        // distance and a destroy-on-hit ray stops at the nearest one.
        RaycastHit[] hits = Physics.RaycastAll(new Ray(startPoint, direction), range);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        foreach (var hit in hits)
        {
            m_damageDealer.DealTo(hit);
            if (m_rangedWeaponImpactType == RangedWeaponImpactType.Piercing)
            {
                // ALPHA_DECREASE also serves as the percent factor: 30 damage at 20 per hit
                // becomes 30 - 6 = 24.
                m_damage = (int)(m_damage - m_damage * m_pierceDamageReductionPerHit * ALPHA_DECREASE);
            }
            else if (m_rangedWeaponImpactType == RangedWeaponImpactType.DestroyOnHit)
            {
                m_lineRenderer.SetPosition(1, hit.point);
                break;
            }
        }
    }

    private void Update()
    {
        if (m_material)
        {
            if (m_color.a > 0f)
            {
                // Alpha falls by 0.01 per frame, so a fully opaque line lasts about 100 frames
                // whatever the frame rate.
                m_color.a -= ALPHA_DECREASE;
                m_material.SetColor(UNLIT_COLOR, m_color);
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
