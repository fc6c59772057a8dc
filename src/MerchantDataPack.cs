using System.Collections.Generic;
using Oblelin.Game.Item;
using UnityEngine;

/// <summary>
/// What the landing pad UI shows of a merchant: name, portrait and sell list.
/// </summary>
public struct MerchantDataPack
{
    public string Name;
    public Sprite PortraitIcon;
    public List<ItemQuantityRange> SellList;
}
