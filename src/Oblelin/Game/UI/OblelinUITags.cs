/*
 * String constants naming UI tags; const values are copied into each caller at compile time.
 */
namespace Oblelin.Game.UI
{
    public static class OblelinUITags
    {
        public const string BUILD_MODE = "BuildMode";
        public const string FOUNDATIONS = "Foundations";
        public const string OVERVIEW = "Overview";
    }
}
