/*
 * Drives a turret that keeps a target within m_range, turns its body and cannon toward it at a
 * capped rate, and fires the cannon only while the shield is down and the laser is off. Each
 * Update first finds a new target when needed, then aims, then decides whether to fire; with no
 * target it disables the laser and holds its heading. Die stops the laser, hides the shield and
 * plays a dissolve before destroying the object. From then on IsAvailable reports false, so
 * FindTarget-style searches skip it.
 */
using System.Collections;
using UnityEngine;
using Game.General.Scripts.Player.Base;

public class MonsterTurretLogic : MonoBehaviour, IHealthHandler, ITarget
{
    [SerializeField] private Transform m_canonPivot;
    [SerializeField] private CanonLogic m_canon;
    [SerializeField] private LaserLogic m_laser;
    [SerializeField] private LayerMask m_targetMask;
    [SerializeField] private float m_range = 10f;
    [SerializeField] private float m_rotationSpeed = 60f;
    [SerializeField] private GameObject m_shield;
    [SerializeField] private Renderer[] m_renderers;

    private bool m_dead;
    private Transform m_target;

    #region Health

    public void Die(GameObject source)
    {
        // The guard makes repeated calls harmless; only the first call starts the dissolve.
        if (!m_dead)
        {
            m_laser.DisableLaser();

            m_shield.SetActive(false);
            m_dead = true;

            StartCoroutine(Dissolve());
        }
    }

    private IEnumerator Dissolve()
    {
        float progress = 0f;
        // The shader value is clamped, so it reaches 1 after one second and holds there for the
        // remaining two seconds before the object is destroyed.
        while (progress < 3f)
        {
            for (int i = 0; i < m_renderers.Length; i++)
            {
                m_renderers[i].material.SetFloat("_Dissolve", Mathf.Clamp01(progress));
            }
            progress += Time.deltaTime;
            yield return null;
        }
        Destroy(gameObject);
    }
    #endregion

    private Transform FindTarget()
    {
        // Picks the nearest available ITarget by squared distance, which avoids square roots;
        // returns null when nothing in range qualifies.
        var collided = Physics.OverlapSphere(transform.position, m_range, m_targetMask);
        float dist = float.PositiveInfinity;
        Transform selected = null;

        for (int i = 0; i < collided.Length; i++)
        {
            var target = collided[i].GetComponent<ITarget>();
            if (target != null && target.IsAvailable())
            {
                if ((collided[i].transform.position - transform.position).sqrMagnitude < dist)
                {
                    dist = (collided[i].transform.position - transform.position).sqrMagnitude;
                    selected = collided[i].transform;
                }
            }
        }

        return selected;
    }

    private void RotateTurret(Vector3 targetPosition)
    {
        var dir = (targetPosition - transform.position);

        // The body only yaws: the direction is flattened onto the horizontal plane before the
        // rotation is built.
        var rotationBody = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z).normalized, Vector3.up);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotationBody, Time.deltaTime * m_rotationSpeed);

        var rotationCanon = Quaternion.LookRotation(dir.normalized, Vector3.up);
        // The cannon pivot only pitches: yaw and roll are zeroed here, and again in local space
        // after the turn.
        rotationCanon.eulerAngles = new Vector3(rotationCanon.eulerAngles.x, 0f, 0f);
        m_canonPivot.rotation = Quaternion.RotateTowards(m_canonPivot.rotation, rotationCanon, Time.deltaTime * m_rotationSpeed);
        m_canonPivot.localEulerAngles = new Vector3(m_canonPivot.localEulerAngles.x, 0f, 0f);
    }

    public void EnableLaser()
    {
        m_laser.EnableLaser();
    }

    private void Update()
    {
        if (m_dead) return;

        // A new target is only searched for when there is none or the current one is out of range
        // or unavailable, so a closer target does not take over.
        if (m_target == null || (transform.position - m_target.transform.position).sqrMagnitude > (m_range * m_range)
            || !m_target.GetComponent<ITarget>().IsAvailable())
        {
            m_target = FindTarget();
        }

        if (m_target == null)
        {
            if (m_laser.Active)
            {
                m_laser.DisableLaser();
            }
            // Aiming at a point one unit straight ahead holds the current heading.
            RotateTurret(transform.position + transform.forward);
            return;
        }

        RotateTurret(m_target.position);

        // While the shield is up, the laser is kept off and the cannon does not fire.
        if (m_shield.activeSelf && m_laser.Active)
        {
            m_laser.DisableLaser();
        }

        if (!m_shield.activeSelf && !m_laser.Active)
        {
            m_canon.Shoot(m_target);
        }
    }

    public bool IsAvailable()
    {
        return !m_dead;
    }
}
