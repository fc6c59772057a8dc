/*
 * Flags enum that gives each of thirteen parts its own bit, from 0x01 to 0x1000, so parts combine
 * with bitwise OR; no member is zero, so an empty mask has no name.
 */
using System;

namespace Oblelin.Game.CharacterCustomization;

[Flags]
public enum CustomizationPartType
{
    HAIR = 0x01,
    HEAD = 0x02,
    NECK = 0x04,
    SHOULDER = 0x08,
    TORSO = 0x10,
    HAND = 0x20,
    UPPER_ARM = 0x40,
    LOWER_ARM = 0x80,
    UPPER_LEG = 0x100,
    LOWER_LEG = 0x200,
    BELT = 0x400,
    BACKPACK = 0x800,
    HELMET = 0x1000
}
