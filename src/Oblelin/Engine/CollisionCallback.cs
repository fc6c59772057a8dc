/*
 * Forwards this GameObject's physics collision enter and exit messages to subscribers as C#
 * events, so other objects can react without their own script.
 */
using UnityEngine;
using System;

namespace Oblelin.Engine
{
    public class CollisionCallback : MonoBehaviour
    {
        public event Action<Collision> OnEnter;
        public event Action<Collision> OnExit;

        private void OnCollisionEnter(Collision collision)
        {
            OnEnter?.Invoke(collision);
        }

        private void OnCollisionExit(Collision collision)
        {
            OnExit?.Invoke(collision);
        }
    }
}
