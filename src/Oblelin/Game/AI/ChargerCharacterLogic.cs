/*
 * Charger creature built on the generic creature base, so its Weapon is typed as ChargerWeapon. It
 * exposes its serialized smoke, melee and telegraph effects and its damage sources as read-only
 * properties. It also offers start and stop calls for the mud-shake roll and shake effects, plus
 * one call that plays the charge area sound and effect.
 */
using Oblelin.Game.Combat;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;
using UnityEngine.VFX;

namespace Oblelin.Game.AI
{
    public class ChargerCharacterLogic : CreatureCharacterLogic<ChargerWeapon>
    {
        [SerializeField]
        private VisualEffect m_startSmokeVFX;
        [SerializeField] 
        private VisualEffect m_runSmokeVFX; 
        [SerializeField] 
        private VisualEffect m_endSmokeVFX; 
        [SerializeField] 
        private VisualEffect m_rightMeleeVFX; 
        [SerializeField] 
        private VisualEffect m_leftMeleeVFX; 
        [SerializeField]
        private VisualEffect m_chargerTelegraph;
        [SerializeField] 
        private VisualEffect m_mudShakeRollVFX;
        [SerializeField] 
        private VisualEffect m_mudShakeVFX;
        
        [SerializeField]
        private VFXController m_chargeAOEVFX;
        
        [SerializeField] 
        private MudShakeDamageSource m_mudShakeDamageSource;
        [SerializeField]
        private CreatureMeleeDamageSource m_chargeAOEDamageSource;
        
        [SerializeField]
        AK.Wwise.Event m_chargeAOEEvent;

        public VisualEffect StartSmokeVFX => m_startSmokeVFX;

        public VisualEffect RunSmokeVFX => m_runSmokeVFX;

        public VisualEffect EndSmokeVFX => m_endSmokeVFX;
        
        public VisualEffect RightMeleeVFX => m_rightMeleeVFX;
        
        public VisualEffect LeftMeleeVFX => m_leftMeleeVFX;
        
        public VisualEffect ChargeTelegraph => m_chargerTelegraph;

        public MudShakeDamageSource MudShakeDamageSource => m_mudShakeDamageSource;
        public CreatureMeleeDamageSource ChargeAOEDamageSource => m_chargeAOEDamageSource;

        protected override void Setup()
        {
            base.Setup();
            // Only champions have both mud-shake effects stopped at setup; for non-champions the
            // effects keep whatever state they were authored with.
            if (IsChampion)
            {
                m_mudShakeRollVFX.Stop();
                m_mudShakeVFX.Stop();
            }
        }

        /// <summary>
        /// StartRoll and EndRoll, like StartShake and EndShake, only play or stop their effect, so
        /// callers must pair them.
        /// </summary>
        public void StartRoll()
        {
            m_mudShakeRollVFX.Play();
        }
        
        public void EndRoll()
        {
            m_mudShakeRollVFX.Stop();
        }

        public void StartShake()
        {
            m_mudShakeVFX.Play();
        }
        
        public void EndShake()
        {
            m_mudShakeVFX.Stop();
        }
        
        public void SpawnChargeAOEVFX()
        {
            // The Wwise event is posted on this GameObject, and the area effect is instantiated at
            // the character's current position and rotation.
            m_chargeAOEEvent.Post(gameObject);
            m_chargeAOEVFX.Instantiate(transform.position, transform.rotation);
        }
    }
}
