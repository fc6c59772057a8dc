/*
 * Turns off animation events on this GameObject's Animator as soon as it wakes.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class CreatureCharacterCinematicLogic : MonoBehaviour
    {
        private void Awake()
        {
            var animator = GetComponent<Animator>();
            animator.fireEvents = false;
        }
    }
}
