// Stand-in for Unity.Collections.INativeList<T>: an indexable list shared by NativeList and DynamicBuffer.
namespace Unity.Collections
{
    public interface INativeList<T> where T : struct
    {
        int Length { get; }

        bool IsEmpty { get; }

        T this[int index] { get; set; }
    }
}
