// Stand-in for UnityEngine.InputSystem.InputBinding: the control path an action is bound to, with its override.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        [Flags]
        public enum DisplayStringOptions
        {
            DontUseShortDisplayNames = 1 << 0,
            DontOmitDevice = 1 << 1,
            DontIncludeInteractions = 1 << 2,
            IgnoreBindingOverrides = 1 << 3
        }

        public string name { get; set; }

        public Guid id { get; set; }

        public string path { get; set; }

        public string overridePath { get; set; }

        public string interactions { get; set; }

        public string processors { get; set; }

        public string groups { get; set; }

        public string action { get; set; }

        public bool isComposite { get; set; }

        public bool isPartOfComposite { get; set; }

        public string effectivePath => overridePath ?? path;

        public string ToDisplayString(DisplayStringOptions options = default)
        {
            // Of the options, only IgnoreBindingOverrides is read. DontUseShortDisplayNames and
            // DontOmitDevice change nothing, unlike Unity, where they choose long names and append
            // the device name in brackets.
            string displayPath = (options & DisplayStringOptions.IgnoreBindingOverrides) != 0 ? path : effectivePath;
            if (string.IsNullOrEmpty(displayPath))
            {
                return string.Empty;
            }
            var found = new List<InputControl>();
            InputSystem.FindControls(displayPath, found);
            if (found.Count > 0)
            {
                return found[0].displayName;
            }
            string last = displayPath.Substring(displayPath.LastIndexOf('/') + 1);
            return last.Length > 0 ? char.ToUpperInvariant(last[0]) + last.Substring(1) : last;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(action) ? effectivePath : action + ":" + effectivePath;
        }
    }
}
