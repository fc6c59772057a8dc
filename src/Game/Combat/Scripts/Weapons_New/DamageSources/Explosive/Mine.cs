/*
 * Plain mine with only the base throwable explosive behaviour, configured by MineConfig.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources.Explosive
{
    public class Mine : BaseMine<MineConfig>
    {
        
    }
}
