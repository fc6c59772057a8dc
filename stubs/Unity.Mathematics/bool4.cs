// Stand-in for Unity.Mathematics.bool4: four booleans, one per vector component.
namespace Unity.Mathematics
{
    public struct bool4
    {
        public bool x;
        public bool y;
        public bool z;
        public bool w;
    }
}
