/*
 * Saved state of one promotion: its config, its status and its objective list.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;

[System.Serializable]
public struct PromotionSave
{
    public ConfigId ConfigId;
    public PromotionStatus Status;
    public List<PromotionObjectiveSave> Objectives;
}
