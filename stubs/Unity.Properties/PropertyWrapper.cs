// Stand-in for Unity.Properties.PropertyWrapper<T>: a container of one property, Value, so any value can be visited.
namespace Unity.Properties
{
    public struct PropertyWrapper<T>
    {
        public T Value;

        public PropertyWrapper(T value)
        {
            Value = value;
        }
    }
}
