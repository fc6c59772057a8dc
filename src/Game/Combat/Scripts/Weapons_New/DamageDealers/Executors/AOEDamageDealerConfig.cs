/*
 * Asset that holds the explosion radius for AOEDamageDealer and builds that component: Create adds
 * it to the given GameObject and points its Config back at this asset, and Radius sets the size of
 * the overlap sphere.
 */
using System;
using Game.Combat.Scripts.Weapons_New.DamageDealers.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.DamageDealers.Executors
{
    [CreateAssetMenu(fileName = "AOEDamageDealerConfig", menuName = "Weapons/DamageDealers/Executors/AOEDamageDealerConfig")]
    public class AOEDamageDealerConfig : BaseDamageDealerExecutorConfig
    {
        [SerializeField][Min(0f)] private float m_radius = 1f;

        public float Radius => m_radius;

        public override BaseDamageDealer Create(GameObject gameObject)
        {
            AOEDamageDealer component = gameObject.AddComponent<AOEDamageDealer>();
            component.Config = this;
            return component;
        }
    }

    /// <summary>
    /// Serializable wrapper so a field can hold this config or none.
    /// </summary>
    [Serializable]
    public class AOEDamageDealerConfigNullable : ObjectNullable<AOEDamageDealerConfig>
    {
    }
}
