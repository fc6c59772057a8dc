/*
 * Refreshable object identified by a config instance id and an owner hash.
 */
namespace Game.Combat.Scripts.Weapons_New
{
    public interface IRefreshable
    {
        int ConfigInstanceId { get; }
        int OwnerHash { get; }

        void Refresh();
    }
}
