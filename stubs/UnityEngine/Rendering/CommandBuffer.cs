// Stand-in for UnityEngine.Rendering.CommandBuffer: a list of rendering commands; nothing is recorded or executed.
namespace UnityEngine.Rendering
{
    public class CommandBuffer
    {
        public void SetRandomWriteTarget(int index, RTHandle rt)
        {
        }

        public void ClearRandomWriteTargets()
        {
        }
    }
}
