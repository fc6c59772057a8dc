/*
 * Helmet asset type, created from the Gear menu, that adds nothing to its customization equipment
 * base.
 */
using Game.Combat.Scripts.Equipment.Base;
using UnityEngine;


namespace Game.Combat.Scripts.Helmet.Base
{
    [CreateAssetMenu(fileName = "HelmetConfig", menuName = "Gear/HelmetConfig")]
    public class HelmetConfig : CustomizationEquipmentConfig
    {
    }
}
