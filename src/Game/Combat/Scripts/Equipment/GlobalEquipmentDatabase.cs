/*
 * Defines an empty singleton asset, created from the editor menu, that holds no data or behavior
 * of its own.
 */
using Oblelin.Engine;
using UnityEngine;

namespace Game.Combat.Scripts.Equipment
{
    [CreateAssetMenu(menuName = "Oblelin/GlobalEquipmentDatabase")]
    public class GlobalEquipmentDatabase : SingletonScriptableObject<GlobalEquipmentDatabase>
    {
    }
}
