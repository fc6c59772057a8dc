// Stand-in for UnityEngine.Material: a shader with its properties; nothing is drawn here.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
