/*
 * Link between a source and a target research tree item.
 */
namespace Oblelin.Game.UI
{
    public struct ResearchLink
    {
        public ResearchTreeUI.TreeItem Source;
        public ResearchTreeUI.TreeItem Target;
    }
}
