/// <summary>
/// UI blend modes grouped as darken, lighten, contrast, difference and component modes, with Normal
/// and Source last at ordinals 25 and 26.
/// </summary>
public enum UIBlendMode
{
    Darken,
    Multiply,
    ColorBurn,
    LinearBurn,
    DarkerColor,
    Lighten,
    Screen,
    ColorDodge,
    LinearDodge,
    LighterColor,
    Overlay,
    SoftLight,
    HardLight,
    VividLight,
    LinearLight,
    PinLight,
    HardMix,
    Difference,
    Exclusion,
    Subtract,
    Divide,
    Hue,
    Saturation,
    Color,
    Luminosity,
    Normal,
    Source
}
