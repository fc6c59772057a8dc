/*
 * Adds nothing to CreatureCharacterLogic; swarmers only get a type of their own.
 */
namespace Oblelin.Game.AI
{
    public class SwarmerCharacterLogic : CreatureCharacterLogic
    {
        
    }
}
