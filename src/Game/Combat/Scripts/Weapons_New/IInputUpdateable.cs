/*
 * Receives weapon input through Update, which returns bool, and exposes Init, Enable, Disable and
 * Destroy calls.
 */
namespace Game.Combat.Scripts.Weapons_New
{
    public interface IInputUpdateable
    {
        bool Update(WeaponInputData inputData);
        
        public void Init();
        public void Enable();
        public void Disable();
        public void Destroy();
    }
}
