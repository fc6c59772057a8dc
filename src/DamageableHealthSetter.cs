/*
 * Pushes a health value set in the inspector into the sibling BaseDamageable on Awake, then copies
 * that component's health back every frame, so the field mirrors the live value.
 */
using Oblelin.Game.AI;
using UnityEngine;

public class DamageableHealthSetter : MonoBehaviour
{
    // variables ------------------------------------------------------------------------------------------------------
    [SerializeField] private float _health = 100;

    // member functions -----------------------------------------------------------------------------------------------

    private void Awake()
    {
        GetComponent<BaseDamageable>().Health = _health;
    }

    private void Update()
    {
        _health = GetComponent<BaseDamageable>().Health;
    }
}
