/*
 * Serializable customization data holding only a name string.
 */
using System;

namespace Oblelin.Game.CharacterCustomization;

[Serializable]
public struct CharacterCustomizationData
{
    public string Name;
}
