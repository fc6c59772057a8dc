/*
 * Serializable label style: Normal or Subtitle.
 */
using System;

namespace Oblelin.Game.UI
{
    [Serializable]
    public enum OptionLabelType
    {
        Normal,
        Subtitle
    }
}
