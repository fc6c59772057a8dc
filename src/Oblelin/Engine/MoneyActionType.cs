/*
 * Money actions: add money or reduce it.
 */
namespace Oblelin.Engine
{
    public enum MoneyActionType
    {
        Add,
        Reduce
    }
}
