/*
 * Creature shoot attack whose Shot state is the ScorpioWeapon's Shot flag.
 */
using Oblelin.Game.AI;
using UnityEngine;


namespace Oblelin.Game.Combat
{
    public class ShootAcid : CreatureShootAttack<ScorpioWeapon, AICharacterLogic>
    {
        protected override bool Shot => Weapon.Shot;
    }
}
