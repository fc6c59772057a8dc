/*
 * Webber shoot task whose Shot flag comes straight from its weapon.
 */
namespace Oblelin.Game.AI
{
    public class ShootWeb : CreatureShootAttack<Combat.WebberWeapon, WebberCharacterLogic>
    {
        protected override bool Shot => Weapon.Shot;
    }
}
