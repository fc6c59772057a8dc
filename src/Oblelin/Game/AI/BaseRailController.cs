/*
 * Abstract base for MonoBehaviours that hold a serialized rail damage source and are set up
 * through an explicit Init call.
 */
using Oblelin.Engine;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public abstract class BaseRailController : MonoBehaviour
    {
        [SerializeField] protected BaseRailDamageSource m_damageSource;

        public abstract void Init();
    }
}
