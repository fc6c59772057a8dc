/*
 * Stages one portal arm attack. ShowIndicator shows a timed warning effect; SetDirection moves the
 * arm to a portal, turns it toward the player and hands the portal's position and facing to the
 * arm's material. DoPierce hides the warning, shows the arm, starts its timeline and a short burst
 * effect; DisableArm and PlayPierceVanishVFX end the attack. Every enable starts with all four
 * parts hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.VFX;
using static Oblelin.Engine.Singleton<global::GameData>;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubePortalArm : MonoBehaviour
    {
        [SerializeField] private HyperCubeArmLogic m_arm;
        [SerializeField] private VisualEffect m_indicator;
        [SerializeField] private GameObject m_pierceVFX;
        [SerializeField] private GameObject m_pierceVanishVFX;
        [SerializeField] private PlayableDirector m_armPierceAnimation;

        [SerializeField] private float m_pierceVFXLifetime = 1.0f;
        [SerializeField] private float m_pierceVanishVFXLifetime = 1.0f;

        private static readonly int VFX_LIFETIME_HASH = Shader.PropertyToID("Lifetime");
        private static readonly int VFX_PORTALPOSITION_HASH = Shader.PropertyToID("_PortalPosition");
        private static readonly int VFX_PORTALFORWARD_HASH = Shader.PropertyToID("_PortalForward");
        private void OnEnable()
        {
            m_arm.gameObject.SetActive(false);
            m_indicator.gameObject.SetActive(false);
            m_pierceVFX.SetActive(false);
            m_pierceVanishVFX.SetActive(false);
        }

        /// <summary>
        /// The duration goes to the effect's Lifetime property; the indicator stays active until
        /// DoPierce or the next enable hides it.
        /// </summary>
        public void ShowIndicator(float duration)
        {
            m_indicator.SetFloat(VFX_LIFETIME_HASH, duration);
            m_indicator.gameObject.SetActive(true);
        }
        
        public void SetDirection(Transform portalTransform)
        {
            Vector3 portalPosition = portalTransform.position;
            transform.position = portalPosition;

            // Renderer.material gives this renderer its own material copy, so these portal values
            // don't reach other arms sharing the asset.
            Material mat = m_arm.GetComponentInChildren<Renderer>().material;
            mat.SetVector(VFX_PORTALPOSITION_HASH, portalPosition);
            mat.SetVector(VFX_PORTALFORWARD_HASH, portalTransform.forward);
            Vector3 playerPosition = Instance.Player.transform.position;
            Vector3 towardsPlayerDirection = playerPosition - portalPosition;
            // Zeroing the height keeps the rotation a turn about the vertical axis, so the arm
            // stays level whatever the player's height.
            towardsPlayerDirection.y = 0.0f;
            Quaternion armRotation = Quaternion.LookRotation(towardsPlayerDirection);
            transform.rotation = armRotation;
        }

        private IEnumerator PlayPierceVFX()
        {
            m_pierceVFX.SetActive(true);
            yield return new WaitForSeconds(m_pierceVFXLifetime);
            m_pierceVFX.SetActive(false);
        }
        
        /// <summary>
        /// Public so the caller starts it as a coroutine and can wait on it; the effect hides
        /// itself after its lifetime.
        /// </summary>
        public IEnumerator PlayPierceVanishVFX()
        {
            m_pierceVanishVFX.SetActive(true);
            yield return new WaitForSeconds(m_pierceVanishVFXLifetime);
            m_pierceVanishVFX.SetActive(false);
        }

        public void DoPierce(float duration)
        {
            m_indicator.gameObject.SetActive(false);
            m_arm.gameObject.SetActive(true);
            StartCoroutine(PlayPierceVFX());
            m_armPierceAnimation.Play();
        }

        public void DisableArm()
        {
            m_arm.gameObject.SetActive(false);
        }
    }
}
