// Stand-in for UnityEngine.InputSystem.InputProcessor<TValue>: a named step that changes a bound control's value before an action sees it.
namespace UnityEngine.InputSystem
{
    public abstract class InputProcessor
    {
        internal abstract object ProcessAsObject(object value, InputControl control);
    }

    public abstract class InputProcessor<TValue> : InputProcessor where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);

        internal override object ProcessAsObject(object value, InputControl control)
        {
            return value is TValue typed ? Process(typed, control) : value;
        }
    }
}
