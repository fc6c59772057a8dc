/*
 * Input System processor for float values. It returns 0 while OblelinInputModule reports being
 * over a UI element, and otherwise passes the value through unchanged.
 */
using Oblelin.Game.UI;
using UnityEngine.InputSystem;

public class UICanceledAction : InputProcessor<float>
{
    #region Unity Functions
    /// <summary>
    /// RuntimeInitializeOnLoadMethod registers the processor automatically at startup, so input
    /// bindings can refer to it.
    /// </summary>
    [UnityEngine.RuntimeInitializeOnLoadMethod]
    static void Register()
    {
        InputSystem.RegisterProcessor<UICanceledAction>();
    }

    public override float Process(float value, InputControl control)
    {
        if (OblelinInputModule.IsOverUIElement())
        {
            return 0f;
        }

        return value;
    }
    #endregion
}
