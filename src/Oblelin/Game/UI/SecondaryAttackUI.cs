/*
 * Shows a pistol's secondary attack: each frame while a weapon is set, it dispatches whether the
 * secondary is off cooldown and feeds a cooldown ratio to fill displays.
 */
using Oblelin.Engine.UI;
using Game.Combat.Scripts.Weapons_New.Weapons.Ranged;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.UI
{
    public class SecondaryAttackUI : DataWidget<PistolWeapon>, IUICustomEventProvider
    {
        public System.Type              AdditionalEvents => typeof(State);
        
        [SerializeField] private FloatBehaviour.DispatchList m_cooldownFill;

        protected override void OnDataSet(PistolWeapon data)
        {
        }

        protected override void OnDataRelease(PistolWeapon data)
        {
        }

        void Update()
        {
            if (Data != null)
            {
                m_dispatcher.Dispatch(State.Available, !Data.IsSecondaryCooldown, false);
                // For example, a SecondaryCooldown of 1.5 with GetSecondaryCooldown() returning 3
                // fills to 0.5.
                m_cooldownFill.Dispatch(Data.SecondaryCooldown / Data.GetSecondaryCooldown(), false);
            }
        }

        enum State
        {
            /// <summary>
            /// Bit 31 is the sign bit of int, so this value is negative.
            /// </summary>
            Available   = 1 << 31,
        }
    }
}
