namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Common base of the comparers, whatever the data they compare with.
    /// </summary>
    public interface IViewComparer
    {
    }
}
