/*
 * Scene component that plays an explosion: it enables and plays a visual effect, turns the listed
 * debris into physics bodies pushed away from this object, shakes the camera and posts two Wwise
 * sounds. Start caches the impulse source and prewarms shaders; OnDestroy stops the looping sound
 * that ExecuteAction started.
 */
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.VFX;
using System.Collections.Generic;
using Cinemachine;

public class ExplosionActionLogic : ActionLogic
{
    #region Fields

    [SerializeField]
    private GameObject m_explosionEffect;

    [SerializeField]
    private AK.Wwise.Event m_explosionSfx;
    
    [SerializeField]
    private AK.Wwise.Event m_explosionLoopSfx;

    [SerializeField]
    private float m_explosionForce = 500f;

    [SerializeField]
    private float m_explosionRange = 10f;

    [SerializeField]
    private float m_cameraShakeForce = 20f;

    [SerializeField]
    private List<GameObject> m_debris = new List<GameObject>();

    [SerializeField]
    private ShaderVariantCollection m_explosionShaderVariants;

    /// <summary>
    /// Looked up on the same game object in Start; when absent, no camera shake is generated.
    /// </summary>
    private CinemachineImpulseSource m_cinemachineImpulseSource;

    #endregion

    #region MonoBehaviour Methods

    protected override void Start()
    {
        base.Start();

        m_cinemachineImpulseSource = GetComponent<CinemachineImpulseSource>();

        // Warms up the shader variants ahead of time so compilation does not happen at the moment
        // of the explosion; an already warmed collection is left alone.
        if(m_explosionShaderVariants != null && !m_explosionShaderVariants.isWarmedUp)
        {
            m_explosionShaderVariants.WarmUp();
        }
    }

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        if (m_explosionEffect)
        {
            m_explosionEffect.SetActive(true);
            VisualEffect vfx = m_explosionEffect.GetComponent<VisualEffect>();
            if (vfx)
            {
                vfx.Play();
            }
        }

        Rigidbody rb;
        for (int i = 0; i < m_debris.Count; i++)
        {
            rb = m_debris[i].GetComponent<Rigidbody>();
            if (rb)
            {
                // Debris must stop being kinematic before the force is applied, since kinematic
                // bodies ignore forces.
                rb.isKinematic = false;
                // Force weakens with distance from this object's position and does not reach
                // debris beyond m_explosionRange.
                rb.AddExplosionForce(m_explosionForce, transform.position, m_explosionRange);
            }
        }

        if (m_cinemachineImpulseSource)
        {
            m_cinemachineImpulseSource.GenerateImpulse(m_cameraShakeForce);
        }

        m_explosionSfx.Post(gameObject);
        m_explosionLoopSfx.Post(gameObject);
    }

    #endregion

    /// <summary>
    /// Stops the loop posted by ExecuteAction on this game object when the component goes away.
    /// </summary>
    private void OnDestroy()
    {
        m_explosionLoopSfx.Stop(gameObject);
    }
}
