// Stand-in for AK.Wwise.BaseType: a field referring to one Wwise object; valid once it refers to one.
namespace AK.Wwise
{
    [System.Serializable]
    public abstract class BaseType
    {
        public WwiseObjectReference ObjectReference;

        public uint Id => ObjectReference?.Id ?? 0;

        public bool IsValid() => ObjectReference != null;
    }
}
