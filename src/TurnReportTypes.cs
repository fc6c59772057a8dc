/// <summary>
/// Categories and groups for entries in a turn report, numbered from 0 in declaration order.
/// </summary>
public enum TurnReportCategoryType
{
    Income,
    Staff,
    Inventory,
    Others,
    Visitors,
    Gained,
    Expenses,
    Promoted,
    Director,
    Crafting,
    Produced,
    Mission,
    Consumption,
    Research,
    Departed,
    Reputation,
    Harvest
}

public enum TurnReportGroupType
{
    Overview,
    Income,
    Staff,
    Inventory
}
