// Stand-in for UnityEngine.ComputeBuffer: a GPU buffer, kept in memory.
namespace UnityEngine
{
    public sealed class ComputeBuffer : System.IDisposable
    {
        public void Dispose()
        {
        }
    }
}
