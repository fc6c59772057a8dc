/*
 * How the feedback UI was entered: by shortcut or by button click.
 */
namespace Oblelin.Game.UI
{
    public enum FeedbackUIEnterType
    {
        ShortCut,
        ButtonClick
    }
}
