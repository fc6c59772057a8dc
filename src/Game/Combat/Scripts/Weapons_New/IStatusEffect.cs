/*
 * Owned timed effect: Init, a Tick that returns bool, Destroy, and the remaining and total
 * lifetime.
 */
namespace Game.Combat.Scripts.Weapons_New
{
    public interface IStatusEffect: IOwner
    {
        public void Init();
        public bool Tick();
        public void Destroy();

        public float TimeRemain { get; }
        public float LifeTime { get; }
    }
}
