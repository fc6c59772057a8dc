/*
 * Shows a damageable's remaining health as the fill fraction of an image. Init takes the health at
 * that moment as the maximum, subscribes to the damage event and refreshes once; OnDisable drops
 * both the subscription and the reference.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.AI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.Combat.HyperCube
{
    public class HyperCubeHealthWidget : UIWidget
    {
        [SerializeField] private Image m_fillImage;

        private BaseDamageable m_damageable;
        private float m_maxHealth;

        public void Init(BaseDamageable damageable)
        {
            m_damageable = damageable;
            m_maxHealth = damageable.Health;

            m_damageable.DamageEvent += OnDamage;
            // Called directly so the bar is right before any damage arrives; the handler ignores
            // its arguments.
            OnDamage(m_damageable.Health, null);
        }

        // Unsubscribe to DamageEvent in BaseDamageable if the Object is disabled during Animation
        private void OnDisable()
        {
            if (m_damageable != null)
            {
                m_damageable.DamageEvent -= OnDamage;
                m_damageable = null;
            }
        }

        private void OnDamage(float damage, global::Game.Combat.Scripts.Weapons_New.IDamageSource source)
        {
            // Health over the health seen at Init, e.g. 30 of 120 gives 0.25; the clamp keeps
            // healing above the start within 1.
            m_fillImage.fillAmount = Mathf.Clamp01(m_damageable.Health / m_maxHealth);
        }
    }
}
