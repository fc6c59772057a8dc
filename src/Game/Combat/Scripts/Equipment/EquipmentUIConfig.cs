/*
 * Pairs an equipment icon sprite with a localized name in an asset created from the
 * Equipment/UIConfig menu; code can only read both.
 */
using I2.Loc;
using UnityEngine;

namespace Game.Combat.Scripts.Equipment
{
    [CreateAssetMenu(fileName = "EquipmentUIConfig", menuName = "Equipment/UIConfig")]
    public class EquipmentUIConfig : ScriptableObject
    {
        [SerializeField] Sprite m_icon;
        public Sprite Icon { get => m_icon; }
        
        [SerializeField] LocalizedString m_name;
        public LocalizedString Name { get => m_name; }
    }
}
