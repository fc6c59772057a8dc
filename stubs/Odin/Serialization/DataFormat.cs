// Stand-in for Sirenix.Serialization.DataFormat: the formats SerializationUtility writes.
namespace Sirenix.Serialization
{
    public enum DataFormat
    {
        Binary
    }
}
