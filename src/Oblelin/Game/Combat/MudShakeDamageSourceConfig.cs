/*
 * Asset holding the seconds between mud-shake damage passes. Create adds a MudShakeDamageSource
 * bound to this asset to a GameObject.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Oblelin.Game.Combat
{
    [CreateAssetMenu(fileName = "MudShakeDamageSourceConfig", menuName = "Weapons/DamageSources/Creatures/MudShakeDamageSourceConfig", order = 0)]
    public class MudShakeDamageSourceConfig : BaseDamageSourceConfig
    {
        /// <summary>
        /// Used as the WaitForSeconds delay after each damage pass, so a smaller value hits more
        /// often.
        /// </summary>
        [SerializeField] float m_damageRate = 0.5f;

        public float DamageRate => m_damageRate;

        public override BaseDamageSource Create(GameObject gameObject)
        {
            var damageSource = gameObject.AddComponent<MudShakeDamageSource>();
            damageSource.Config = this;
            return damageSource;
        }
    }
}
