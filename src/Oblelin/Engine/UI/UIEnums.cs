/*
 * UI enums: drop-area and widget event flags, edge, transition and layer kinds, and number
 * formats.
 */
using System;

namespace Oblelin.Engine.UI
{
    /// <summary>
    /// Flags: setting both HasPotentialDrop and IsValidData gives 3.
    /// </summary>
    [Flags]
    internal enum DropAreaEvent
    {
        HasPotentialDrop = 1,
        IsValidData = 2
    }

    public enum EdgeType
    {
        Both,
        Down,
        Up
    }

    public enum PopTransitionType
    {
        Sequential,
        Parallel
    }

    public enum TransitionType
    {
        DontHide,
        HideInstant,
        Instant,
        ShowInstant,
        Sequential,
        Parallel
    }

    /// <summary>
    /// Bit flags combined with OR; for example Highlight | Pressed | Selected is 1 + 2 + 8 = 11,
    /// and None (0) means no event.
    /// </summary>
    [Flags]
    public enum UIEvent
    {
        None = 0,
        Highlight = 1,
        Pressed = 2,
        On = 4,
        Selected = 8,
        Interactable = 16,
        Show = 32,
        RemovingElement = 64,
        Dragged = 128,
        Comparing = 256,
        NavigationSelected = 1024,
        IsEmpty = 2048,
        IsConcealed = 4096,
        MetRequirment = 8192
    }

    /// <summary>
    /// Explicit spaced values, such as ModalWindow 200 and WindowSubmenu 220, keep each layer's
    /// integer fixed when new layers are added between them.
    /// </summary>
    public enum UILayerType
    {
        BaseHUD = 100,
        HUDTooltips = 120,
        HUDPopover = 140,
        ModalWindow = 200,
        WindowSubmenu = 220,
        WindowTooltip = 240,
        WindowPopover = 260,
        GeneralPopover = 300,
        FullScreenUI = 400,
        ScreenUIToolip = 420,
        ScreenUIPopover = 440,
        OptionMenu = 1000,
        LoadingScreen = 1600,
        Cursor = 2000
    }

    public enum ValueFormat
    {
        Decimal,
        Percent,
        DecimalPercent,
        TwoPoint,
        DecimalSigned,
        DecimalAbsolute,
        DecimalPercentAbsolute
    }
}
