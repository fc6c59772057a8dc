/*
 * Swarmer shoot task whose Shot flag comes straight from its weapon.
 */
namespace Oblelin.Game.AI
{
    public class ShootElectricRay : CreatureShootAttack<Combat.SwarmerWeapon, SwarmerCharacterLogic>
    {
        protected override bool Shot => Weapon.Shot;
    }
}
