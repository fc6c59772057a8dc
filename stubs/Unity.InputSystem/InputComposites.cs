// Part of the Input System stand-in: the value of a composite binding (2DVector, 1DAxis, button with modifiers) from its parts' controls.
using System;

namespace UnityEngine.InputSystem
{
    internal static class InputComposites
    {
        public static object Evaluate(InputActionMap map, int head, InputAction action)
        {
            string composite = map.m_Bindings[head].path ?? string.Empty;
            int paren = composite.IndexOf('(');
            if (paren >= 0)
            {
                // Parameters after the composite name are cut off here. Settings such as the
                // 2DVector composite's mode therefore have no effect, unlike in Unity.
                composite = composite.Substring(0, paren);
            }
            switch (composite.Trim().ToLowerInvariant())
            {
                case "2dvector":
                case "dpad":
                    float x = Part(map, head, action, "right") - Part(map, head, action, "left");
                    float y = Part(map, head, action, "up") - Part(map, head, action, "down");
                    var vector = new Vector2(x, y);
                    return vector.magnitude > 1f ? vector.normalized : vector;
                case "1daxis":
                case "axis":
                    return Part(map, head, action, "positive") - Part(map, head, action, "negative");
                case "buttonwithonemodifier":
                case "onemodifier":
                    return Part(map, head, action, "modifier") >= InputSystem.k_PressPoint ? Part(map, head, action, "button") : 0f;
                case "buttonwithtwomodifiers":
                case "twomodifiers":
                    return Part(map, head, action, "modifier1") >= InputSystem.k_PressPoint && Part(map, head, action, "modifier2") >= InputSystem.k_PressPoint
                        ? Part(map, head, action, "button")
                        : 0f;
                default:
                    return Part(map, head, action, null);
            }
        }

        private static float Part(InputActionMap map, int head, InputAction action, string partName)
        {
            float result = 0f;
            for (int i = head + 1; i < map.m_Bindings.Count && map.m_Bindings[i].isPartOfComposite; i++)
            {
                if (partName != null && !string.Equals(map.m_Bindings[i].name, partName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                int local = action.m_BindingIndices.IndexOf(i);
                foreach (var bound in action.m_BoundControls)
                {
                    if (bound.Value == local)
                    {
                        result = Math.Max(result, InputSystem.Magnitude(InputSystem.ApplyProcessors(map.m_Bindings[i].processors, bound.Key.ReadValueAsObject(), bound.Key)));
                    }
                }
            }
            return result;
        }
    }
}
