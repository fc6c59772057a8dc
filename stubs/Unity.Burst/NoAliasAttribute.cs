// Stand-in for Unity.Burst.NoAliasAttribute: an aliasing hint for Burst; here it only marks.
using System;

namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Struct | AttributeTargets.Method)]
    public class NoAliasAttribute : Attribute
    {
    }
}
