/*
 * Read-only list of BaseEquipmentConfig that adds Contains and IndexOf for key type T; inside this
 * namespace, the name hides System's IReadOnlyList.
 */
using Game.Combat.Scripts.Equipment.Base;
using System.Collections.Generic;

namespace Game.Combat.Scripts.Equipment
{
    public interface IReadOnlyList<in T> : System.Collections.Generic.IReadOnlyList<BaseEquipmentConfig>
    {
        bool Contains(T value);

        int IndexOf(T value);
    }
}
