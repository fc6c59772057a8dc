/*
 * Describes a node class: its display name, category, colour and flags that disable input or
 * output or mark it solid-coloured, a head, an entry or a comment. The colour is parsed from the
 * HSV string with ColorUtility.TryParseHtmlString.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class NNodeAttribute : Attribute
    {
        public string Name { get; }
        public string Category { get; }
        public bool Ignore { get; }
        public bool DisableInput { get; }
        public bool DisableOutput { get; }
        public bool SolidColor { get; }
        public bool Head { get; }
        public bool IsEntry { get; }
        public bool Comment { get; }
        public string HSV { get; }
        public Color Color { get; }

        /// <summary>
        /// Sets Ignore to true, leaves Category null and defaults DisableInput to true; Color takes
        /// the parser's out value whether or not the parse succeeds.
        /// </summary>
        public NNodeAttribute(string name, string hsv, bool disableInput = true)
        {
            Name = name;
            Ignore = true;
            HSV = hsv;
            DisableInput = disableInput;
            ColorUtility.TryParseHtmlString(HSV, out Color color);
            Color = color;
        }

        /// <summary>
        /// Sets only the name and category; every flag stays false, and HSV and Color keep their
        /// defaults.
        /// </summary>
        public NNodeAttribute(string name, string category)
        {
            Name = name;
            Category = category;
        }

        public NNodeAttribute(string name, string category, string hsv, bool disableInput = false,
            bool disableOutput = false, bool solidColor = false, bool head = false, bool isEntry = false,
            bool comment = false)
            : this(name, category)
        {
            HSV = hsv;
            DisableInput = disableInput;
            DisableOutput = disableOutput;
            SolidColor = solidColor;
            Head = head;
            IsEntry = isEntry;
            Comment = comment;
            ColorUtility.TryParseHtmlString(HSV, out Color color);
            Color = color;
        }
    }
}
