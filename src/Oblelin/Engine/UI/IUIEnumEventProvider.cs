namespace Oblelin.Engine.UI
{
    /// <summary>
    /// A provider whose dispatcher raises the values of an enum as events.
    /// </summary>
    public interface IUIEnumEventProvider : IUIEventProvider
    {
    }

    /// <summary>
    /// Names the enum whose values the provider raises.
    /// </summary>
    public interface IUIEnumEventProvider<TEnum> : IUIEnumEventProvider
    {
    }
}
