/*
 * Red-dot save hooks: AddSaveData fills the data by ref, and LoadSaveData reads it by in
 * reference.
 */
namespace Oblelin.Game.UI.Reddot
{
    public interface IReddotSaveHandler
    {
        void AddSaveData(ref ReddotSaveData data);
        void LoadSaveData(in ReddotSaveData data);
    }
}
