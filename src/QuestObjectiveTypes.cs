/// <summary>
/// Quest objective kinds: opening or closing UI screens, and hiring a visitor.
/// </summary>
public enum UIQuestObjectiveType
{
    OpenInventory,
    CloseInventory,
    OpenCharacterScreen,
    OpenWorldMap,
    OpenBuildMode,
    OpenPEAOverview,
    OpenRecycler,
    OpenResearch,
    OpenProcessplant,
    OpenPromotionScreen,
    OpenSkillTree,
    OpenLoadoutScreen
}

public enum VisitorQuestObjectiveType
{
    HireVisitor
}
