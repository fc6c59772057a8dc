// Stand-in for Unity.Entities.IJobChunk: marks a job that works chunk by chunk (the game's generated jobs only implement it).
namespace Unity.Entities
{
    public interface IJobChunk
    {
    }
}
