/*
 * Named pool type for FireAreaDetector; it passes itself as the pool type argument.
 */
using Game.Combat.Scripts.Skills;

namespace Game.Combat.Scripts.Weapons_New
{
    public class FireAreaDetectorPool : BehaviourPool<FireAreaDetector, FireAreaDetectorPool>
    {
    }
}
