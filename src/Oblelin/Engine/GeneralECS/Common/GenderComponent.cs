/*
 * Serializable config component giving an entity its Gender value.
 */
using System;

namespace Oblelin.Engine.GeneralECS.Common
{
    [Serializable]
    public struct GenderComponent : IConfigComponentData
    {
        public Gender Gender;
    }
}
