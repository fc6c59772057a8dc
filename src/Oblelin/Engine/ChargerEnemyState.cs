/*
 * States of a charger enemy: chasing, targeting a charge, charging.
 */
namespace Oblelin.Engine
{
    public enum ChargerEnemyState
    {
        Chasing,
        ChargeTargetting,
        Charging
    }
}
