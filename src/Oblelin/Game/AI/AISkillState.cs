/*
 * Lifecycle states of an AI skill; NullState is 0, the default.
 */
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public enum AISkillState
    {
        NullState,
        Prefixing,
        Running,
        Completed,
        Interrupted,
        Failed
    }
}
