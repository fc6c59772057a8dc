/*
 * Per-prototype pool of BaseVfx components; all its behaviour comes from BehaviourPool.
 */
using Game.Combat.Scripts.Weapons_New.VFX;

namespace Game.Combat.Scripts.Weapons_New
{
    public class BaseVfxPool : BehaviourPool<BaseVfx, BaseVfxPool>
    {

    }
}
