namespace Oblelin.Engine.UI
{
    public abstract partial class ViewComparer<TViewData, TCompareData>
    {
        /// <summary>
        /// Whether the viewed data can be compared; data that is IValidable answers for itself.
        /// </summary>
        protected virtual bool IsDataValid(TViewData data) => data is not IValidable validable || validable.IsValid();
    }
}
