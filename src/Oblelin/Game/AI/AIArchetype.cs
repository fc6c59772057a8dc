/*
 * Names the enemy AI archetypes, including anomaly, champion and boss variants, as implicit
 * ordinals from 0 in declaration order.
 */
using UnityEngine;

namespace Oblelin.Game.AI
{
    public enum AIArchetype
    {
        Charger,
        Webber,
        Skirmisher,
        Scorpio,
        Swarmer,
        Shell,
        StarAnomaly,
        DroneAnomaly,
        PyramidAnomaly,
        SphereAnomaly,
        Berserker,
        WormAnomaly,
        GuardianAnomaly,
        ChargerChampion,
        ShellChampion,
        DroneAnomalyBoss,
        Hypercube
    }
}
