/*
 * Exposes the owning character as a MapNullable.
 */
using General.DataStructures;
using Game.General.Scripts.Player.Base;

namespace Game.Combat.Scripts.Weapons_New
{
    public interface IOwner
    {
        MapNullable<BaseCharacterLogic> Owner { get; }
    }
    
}
