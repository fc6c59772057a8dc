// Stand-in for Unity.Mathematics.bool2: the component-wise result of comparing two-component vectors.
namespace Unity.Mathematics
{
    public struct bool2
    {
        public bool x;
        public bool y;

        public bool2(bool x, bool y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
