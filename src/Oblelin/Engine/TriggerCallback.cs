/*
 * Forwards this GameObject's trigger enter and exit messages to subscribers as C# events carrying
 * the other collider.
 */
using UnityEngine;
using System;

namespace Oblelin.Engine
{
    public class TriggerCallback : MonoBehaviour
    {
        public event Action<Collider> OnEnter;
        public event Action<Collider> OnExit;

        private void OnTriggerEnter(Collider other)
        {
            OnEnter?.Invoke(other);
        }

        private void OnTriggerExit(Collider other)
        {
            OnExit?.Invoke(other);
        }
    }
}
