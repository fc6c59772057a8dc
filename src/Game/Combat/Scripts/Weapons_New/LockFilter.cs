/*
 * Declares an empty abstract LockFilter base class with no members.
 */
namespace Game.Combat.Scripts.Weapons_New {
    public abstract class LockFilter {
    }
}
