/*
 * Singleton scriptable object type that declares no fields or members of its own.
 */
using Oblelin.Engine;

namespace Game.Combat.Scripts.Weapons_New
{
    public class GlobalSoundEventConfig : SingletonScriptableObject<GlobalSoundEventConfig>
    {
    }
}
