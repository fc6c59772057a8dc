/// <summary>
/// Enums naming turret, tutorial, unlock and visitor action kinds, each numbered from 0 in
/// declaration order.
/// </summary>
public enum TurretActionType
{
    TurretType,
    TurretState
}

public enum TutorialActionType
{
    TutorialQuestConfig,
    TutorialConfig
}

/// <summary>
/// Ordinals run 0 to 10, so inserting a value here shifts all later ones.
/// </summary>
public enum UnlockActionType
{
    UnlockBuilding,
    UnlockProduction,
    UnlockUIObject,
    UnlockWorldMapPOI,
    UnlockGameFeature,
    UnlockWorldMapContinent,
    UnlockWorldMapZone,
    UnlockBuildingConsoleType,
    UnlockMerchantShips,
    UnlockPOITypes,
    UnlockResearch
}

public enum VisitorActionType
{
    SpawnVisitor,
    HireVisitorAsEmployee
}
