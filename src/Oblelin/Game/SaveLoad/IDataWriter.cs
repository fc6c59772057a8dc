/*
 * Writes one value of any type under a given name.
 */
namespace Oblelin.Game.SaveLoad
{
    public interface IDataWriter
    {
        void Write<T>(T entry, string name);
    }
}
