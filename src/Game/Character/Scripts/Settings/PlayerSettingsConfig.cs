/*
 * Player settings asset that adds an aiming LayerMask to the shared targeting, interaction and
 * damage text settings.
 */
using Game.Character.Scripts.Settings.Base;
using UnityEngine;

namespace Game.Character.Scripts.Settings
{
    [CreateAssetMenu(fileName = "PlayerSettingsConfig", menuName = @"Characters/Settings/PlayerSettingsConfig", order = 0)]
    public class PlayerSettingsConfig : BaseSettingsConfig
    {
        [SerializeField] private LayerMask m_aimingLayerMask;

        public LayerMask AimingLayerMask => m_aimingLayerMask;
    }
}
