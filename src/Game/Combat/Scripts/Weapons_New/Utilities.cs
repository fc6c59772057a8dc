/*
 * IsNull extension: true for C# null or objects equal to null.
 */
namespace Game.Combat.Scripts.Weapons_New
{
    public static class Utilities
    {
        public static bool IsNull(this object obj)
        {
            // Destroyed UnityEngine.Object instances report Equals(null) as true.
            return obj == null || obj.Equals(null);
        }
    }
}
