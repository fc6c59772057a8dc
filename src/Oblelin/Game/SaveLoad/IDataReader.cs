/*
 * Reads a named entry into a variable that the caller passes by reference.
 */
namespace Oblelin.Game.SaveLoad
{
    public interface IDataReader
    {
        void Read<T>(ref T output, string name);
    }
}
