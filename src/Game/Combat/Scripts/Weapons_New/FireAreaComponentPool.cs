/*
 * Named pool type for FireAreaComponent; it passes itself as the pool type argument.
 */
using Game.Combat.Scripts.Skills;

namespace Game.Combat.Scripts.Weapons_New
{
    public class FireAreaComponentPool : BehaviourPool<FireAreaComponent, FireAreaComponentPool>
    {
    }
}
