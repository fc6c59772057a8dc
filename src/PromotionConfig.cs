/*
 * Database asset defining one promotion rank: its general info, the objective configs that
 * PromotionData turns into objective instances, the actions run on completion, and the highlight
 * and selected icons.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PromotionConfig", menuName = "Oblelin/Config/Promotion/PromotionConfig")]
public class PromotionConfig : DatabaseObject
{
    [SerializeField] private GeneralInfo m_promotionGeneralInfo;

    [SerializeField] private List<PromotionObjectiveConfig> m_promotionObjectives = new List<PromotionObjectiveConfig>();

    // Action to execute upon completion of the promotion
    [SerializeField] private List<ActionConfig> m_promotionCompletedActions = new List<ActionConfig>();

    public GeneralInfo PromotionInfo => m_promotionGeneralInfo;

    /// <summary>
    /// These are public fields, so they are serialized directly; the properties below mirror them.
    /// </summary>
    public Sprite m_highlightIcon;
    public Sprite m_selectedIcon;
    public Sprite HighlightIcon => m_highlightIcon;
    public Sprite SelectedIcon => m_selectedIcon;

    public List<PromotionObjectiveConfig> PromotionObjectives => m_promotionObjectives;

    public List<ActionConfig> PromotionCompletedActions => m_promotionCompletedActions;
}
