/*
 * A singleton asset holding turn-report UI settings. It stores an array of groups, each naming its
 * TurnReportGroupType and listing its category types, plus the duration used for fill-bar
 * animation.
 */
using System.Collections.Generic;

using Oblelin.Engine;
using Oblelin.Engine.Tooling;

using UnityEngine;

/// <summary>
/// Config which stores UI persistent data for the turn report system
/// </summary>
[CreateAssetMenu(menuName = "Oblelin/Turn Report Config")]
public class TurnReportConfig : SingletonScriptableObject<TurnReportConfig>
{
  /// <summary>
  /// The EnumArray attribute is given TurnReportGroupType, and each element carries its own group
  /// type.
  /// </summary>
  [SerializeField][EnumArray(typeof(TurnReportGroupType))] private TurnReportGroup[] m_groups;
  public TurnReportGroup[] Group => m_groups;
  
  /// <summary>
  /// The duration is serialized without any unit or range check, so its use and range rest entirely
  /// on the asset value.
  /// </summary>
  [SerializeField] private float m_fillbarAnimationDuration;
  public float FillbarAnimationDuration => m_fillbarAnimationDuration;
}


[System.Serializable]
public class TurnReportGroup
{
  [SerializeField]  private TurnReportGroupType m_groupType;
  public TurnReportGroupType GroupType => m_groupType;
  
  /// <summary>
  /// The order of categories is kept as serialized in the asset.
  /// </summary>
  [SerializeField] private List<TurnReportCategoryType> m_categories;
  public List<TurnReportCategoryType> Categories => m_categories;
}
