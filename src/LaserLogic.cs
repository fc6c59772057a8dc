/*
 * Runs a timed laser beam that EnableLaser starts. While active, each Update raycasts forward up
 * to m_range and draws the line to the hit point or to full range, keeping the impact effect at
 * the hit. It deals damage through the DamageDealer at most once per m_damageCooldown and switches
 * itself off after m_duration seconds.
 */
using UnityEngine;
using UnityEngine.VFX;
using Oblelin.Game.AI;

[RequireComponent(typeof(DamageDealer))]
public class LaserLogic : MonoBehaviour
{
    [SerializeField] private LineRenderer m_lineRenderer;
    [SerializeField] private LayerMask m_layerMask;
    [SerializeField] private float m_damageCooldown = 0.5f;
    [SerializeField] private VisualEffect m_impactVFX;

    [SerializeField] private float m_duration = 3f;
    [SerializeField] private float m_range = 15f;

    public bool Active { get; private set; }

    private float m_startTime;
    private bool m_vfxPlaying;
    private float m_damageTime = 0f;

    private DamageDealer m_damageDealer;

    private void Awake()
    {
        m_damageDealer = GetComponent<DamageDealer>();
    }

    public void EnableLaser()
    {
        Active = true;
        m_startTime = Time.time;
        // Negative infinity makes the first hit after enabling deal damage immediately instead of
        // waiting one cooldown.
        m_damageTime = float.NegativeInfinity;
        m_lineRenderer.enabled = true;
    }

    public void DisableLaser()
    {
        Active = false;
        m_lineRenderer.enabled = false;

        if (m_vfxPlaying)
        {
            m_impactVFX.Stop();
            m_vfxPlaying = false;
        }
    }

    private void Update()
    {
        if (Active)
        {
            m_lineRenderer.SetPosition(0, transform.position);

            if (Physics.Raycast(new Ray(transform.position, transform.forward), out var hit, m_range, m_layerMask))
            {
                m_lineRenderer.SetPosition(1, hit.point);
                m_impactVFX.transform.position = hit.point;
                m_impactVFX.SetVector3("Normal", hit.normal);
                // The effect starts only on the first frame of a run of hits, so it is not
                // restarted every frame; the flag also lets DisableLaser stop it.
                if (!m_vfxPlaying)
                {
                    m_impactVFX.Play();
                    m_vfxPlaying = true;
                }

                if (Time.time - m_damageTime >= m_damageCooldown)
                {
                    m_damageDealer.DealTo(hit);
                    m_damageTime = Time.time;
                }
            }
            else
            {
                m_lineRenderer.SetPosition(1, transform.position + transform.forward * m_range);
                if (m_vfxPlaying)
                {
                    m_impactVFX.Stop();
                    m_vfxPlaying = false;
                }
            }

            // Measured from EnableLaser: with the default 3 s duration, a laser enabled at 10 s
            // turns off on the first frame at or after 13 s.
            if (Time.time - m_startTime >= m_duration)
            {
                DisableLaser();
            }
        }
    }
}
