/*
 * Serializable enum with NONE at zero and members 1 to 5, named and numbered like TestBEnum.
 */
using System;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [Serializable]
    public enum TestEnum
    {
        NONE = 0,
        AB = 1,
        BB = 2,
        CB = 3,
        DB = 4,
        EB = 5,
    }
}
