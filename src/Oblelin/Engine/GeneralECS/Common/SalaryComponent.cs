/*
 * Serializable config component holding an entity's salary as an integer.
 */
using System;

namespace Oblelin.Engine.GeneralECS.Common
{
    [Serializable]
    public struct SalaryComponent : IConfigComponentData
    {
        public int Salary;
    }
}
