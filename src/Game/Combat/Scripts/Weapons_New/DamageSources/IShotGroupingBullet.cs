/*
 * Read-write X and Y accumulation floats kept on a shot-grouping bullet.
 */
namespace Game.Combat.Scripts.Weapons_New.DamageSources
{
    public interface IShotGroupingBullet
    {
        public float XAccumulation { get; set; }
        public float YAccumulation { get; set; }
    }
}
