/*
 * Serializable enum with NONE at zero and three members numbered 1 to 3.
 */
using System;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [Serializable]
    public enum TestABEnum
    {
        NONE = 0,
        AA = 1,
        BA = 2,
        CA = 3,
    }
}
