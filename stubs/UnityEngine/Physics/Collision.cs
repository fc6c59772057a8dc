// Stand-in for UnityEngine.Collision: a contact report (never made here).
namespace UnityEngine
{
    public class Collision
    {
    }
}
