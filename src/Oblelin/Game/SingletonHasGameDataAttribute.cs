/*
 * Marker read by GameSingletons to register a Singleton<> class for creation and destruction.
 */
using System;

namespace Oblelin.Game
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SingletonHasGameDataAttribute : Attribute
    {

    }
}
