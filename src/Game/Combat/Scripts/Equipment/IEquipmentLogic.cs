using Game.Combat.Scripts.Equipment.Base;

namespace Game.Combat.Scripts.Equipment
{
    /// <summary>
    /// The logic side of an equipment container: it follows every insert and removal by index.
    /// </summary>
    public interface IEquipmentLogic<in T> where T : BaseEquipmentConfig
    {
        void Add(int index, T config);
        void RemoveAt(int index);
    }
}
