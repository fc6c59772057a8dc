// Stand-in for UnityEngine.Rendering.CommandBuffer: a list of rendering commands; nothing is executed.
namespace UnityEngine.Rendering
{
    public class CommandBuffer : System.IDisposable
    {
        public void Dispose()
        {
        }
    }
}
