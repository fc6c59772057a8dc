// Stand-in for Unity.Collections.Allocator: the kind of memory a native container lives in.
namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }
}
