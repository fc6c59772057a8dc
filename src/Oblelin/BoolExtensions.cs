namespace Oblelin
{
    public static class BoolExtensions
    {
        /// <summary>
        /// True is 1 and false is 0.
        /// </summary>
        public static int ToInt(this bool value)
        {
            return value ? 1 : 0;
        }
    }
}
