namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Common base of the setup interfaces, whatever their data type, so a setup can be named
    /// (for example to exclude it) without its data type.
    /// </summary>
    public interface IGenericSetupable
    {
    }
}
