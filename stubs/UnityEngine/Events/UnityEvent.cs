// Stand-in for UnityEngine.Events.UnityEvent: a list of listeners invoked together.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
    }
}
