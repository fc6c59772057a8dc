/*
 * Class attribute carrying a Color32 built from four byte channels in RGBA order, each from 0 to
 * 255.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NLabelBackgroundColorAttribute: Attribute
    {
        public Color32 Color { get; }
        
        public NLabelBackgroundColorAttribute(byte r, byte g, byte b, byte a)
        {
            Color = new Color32(r, g, b, a);
        }
    }
}
