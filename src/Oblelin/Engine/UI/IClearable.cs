namespace Oblelin.Engine.UI
{
    /// <summary>
    /// A view holding data of type TData that can be cleared of it.
    /// </summary>
    public interface IClearable<TData> : IClearable
    {
    }
}
