namespace Oblelin.Engine.UI
{
    public abstract partial class DataWidget<T>
    {
        /// <summary>
        /// Whether the held data may be shown again; data that is IValidable answers for itself.
        /// </summary>
        protected virtual bool IsValid => Data is not IValidable validable || validable.IsValid();
    }
}
