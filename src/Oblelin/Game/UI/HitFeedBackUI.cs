/*
 * Shows feedback when the player takes damage. On enable it finds the player logic component and
 * subscribes to its damage event. Each hit is turned into a fraction of max health and fires one
 * of two animator triggers. Separately, every frame a low-health overlay is shown while health
 * divided by max health is under a threshold. On disable it unsubscribes and hides the overlay
 * instantly.
 */
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Weapons_New;
using Game.General.Scripts.Player;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI
{
    public class HitFeedBackUI : UIWidget
    {
        /// <summary>
        /// Health fraction below which the low-HP overlay shows; 0.2 means under 20% of max health.
        /// </summary>
        [SerializeField] float m_lowHPScreenThreshold = 0.2f;
        [SerializeField] float m_smallFeedbackHPPercentage = 0.05f;
        [SerializeField] float m_bigFeedbackHPPercentage = 0.25f;
        
        PlayerCharacterLogic m_player;
        
        [SerializeField] private UIWidget m_lowHpScreen;
        [SerializeField] private Animator m_hitFeedbackAnimator;

        private const string SMALL_HIT_FEEDBACK_ANIM = "SmallHit";
        private const string BIG_HIT_FEEDBACK_ANIM = "BigHit";

        private void OnEnable()
        {
            // With no player object the null-conditional leaves m_player null, so BindPlayer
            // subscribes nothing and Update keeps the overlay hidden.
            m_player = GameData.Instance.Player?.GetComponent<PlayerCharacterLogic>();
            BindPlayer();
        }
        
        private void OnDisable()
        {
            UnbindPlayer();
        }

        void BindPlayer()
        {
            if (m_player)
            {
                m_player.Damageable.DamageEvent += OnDamage;
            }
        }

        void UnbindPlayer()
        {
            if (m_player)
            {
                // The overlay is hidden here only if a player was bound.
                m_lowHpScreen.HideInstant();
                m_player.Damageable.DamageEvent -= OnDamage;
            }
        }

        void OnDamage(float damage, IDamageSource source)
        {
            float damagePercentage = GetDamagePercentage(damage);

            // Big is tested first, so a hit above both thresholds plays only BigHit. With the
            // defaults and 100 max health, a 30-point hit gives 0.3 and plays BigHit, and 10
            // points gives 0.1 and plays SmallHit. A hit of exactly 5 points gives 0.05, which is
            // not greater than the small threshold, so nothing plays.
            if (damagePercentage > m_bigFeedbackHPPercentage)
            {
                m_hitFeedbackAnimator.SetTrigger(BIG_HIT_FEEDBACK_ANIM);
            }
            else if (damagePercentage > m_smallFeedbackHPPercentage)
            {
                m_hitFeedbackAnimator.SetTrigger(SMALL_HIT_FEEDBACK_ANIM);
            }
        }

        void Update()
        {
            if (m_player == null)
            {
                m_lowHpScreen.SetVisibility(false);
                return;
            }

            m_lowHpScreen.SetVisibility(IsLowHP());
        }

        bool IsLowHP()
        {
            return GetHealthPercentage() < m_lowHPScreenThreshold;
        }

        float GetHealthPercentage()
        {
            return m_player.HealthLogic.Value / m_player.HealthLogic.MaxValue;
        }

        float GetDamagePercentage(float damage)
        {
            // Without a player the fraction is 0, which passes neither threshold, so no trigger
            // fires.
            if (m_player == null)
            {
                return 0;
            }

            return damage / m_player.HealthLogic.MaxValue;
        }
    }
}
