/*
 * Starts or reverses a dissolve shader effect on the materials that a customization logic updates.
 * Begin resets the running amount and sets the dissolve-enable property to 0 for PLAY and 1 for
 * STOP. In PLAY, Run sets the dissolve amount to 0 and finishes at once. In STOP, each Run raises
 * the amount by delta time times speed and writes it to the materials until it reaches 1.
 */
using System;
using UnityEngine;
using Oblelin.Game.CharacterCustomization;

namespace Game.Combat.Scripts.Weapons_New.DamageSources.Trap
{
    [Serializable]
    public class HolographicEffectTriggerAction : BaseTriggerAction
    {
        [Serializable]
        private enum EffectAction { PLAY, STOP }

        private static readonly float DISSOLVE_MAX_VALUE = 1;
        private static readonly int DISSOLVE_ENABLE_ID = Shader.PropertyToID("_Dissolve");
        private static readonly int DISSOLVE_AMOUNT_ID = Shader.PropertyToID("_DissolveAmount");

        [SerializeField] private EffectAction m_actionType;
        [SerializeField] private CustomizationLogic m_customizationLogic;
        [SerializeField] private float m_dissolveSpeed = 1f;

        private float m_dissolveAmount;

        public override void Begin(Trigger trigger)
        {
            base.Begin(trigger);

            // Reset on every Begin so each STOP animation starts from 0.
            m_dissolveAmount = 0f;

            switch (m_actionType)
            {
                case EffectAction.PLAY:
                    m_customizationLogic.UpdateMaterials(material => material.SetFloat(DISSOLVE_ENABLE_ID, 0f));
                    return;
                case EffectAction.STOP:
                    m_customizationLogic.UpdateMaterials(material => material.SetFloat(DISSOLVE_ENABLE_ID, 1));
                    return;
            }
        }

        public override bool Run(Trigger trigger)
        {
            switch (m_actionType)
            {
                case EffectAction.PLAY:
                    return Play();
                case EffectAction.STOP:
                    return Stop();
                default:
                    // Reached only by values outside the two declared members.
                    return false;
            }
        }

        private bool Play()
        {
            m_customizationLogic.UpdateMaterials(material => material.SetFloat(DISSOLVE_AMOUNT_ID, 0f));
            return false;
        }

        private bool Stop()
        {
            // The amount is checked before it is written, so the last value written stays below 1
            // and the final step returns false without updating the materials. Example: speed 1
            // with 0.25-second frames writes 0.25, 0.5 and 0.75, then returns false at 1.0.
            m_dissolveAmount += Time.deltaTime * m_dissolveSpeed;

            if (m_dissolveAmount >= DISSOLVE_MAX_VALUE)
            {
                return false;
            }

            m_customizationLogic.UpdateMaterials(material => material.SetFloat(DISSOLVE_AMOUNT_ID, m_dissolveAmount));
            return true;
        }
    }
}
