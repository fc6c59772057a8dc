using System;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Name, description and icon shown for a config in the UI.
/// </summary>
[Serializable]
public struct GeneralInfo
{
    public LocalizedString Name;
    public LocalizedString Description;
    public Sprite Icon;
}
