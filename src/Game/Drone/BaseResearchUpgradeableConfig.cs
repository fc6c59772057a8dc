/*
 * Picks one config from an ordered list of research-gated entries. The chosen entry is the latest
 * one whose research requirement is met. ConditionConfig pairs each requirement with the config it
 * unlocks.
 */
using System;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Game.Drone
{
  public abstract class ResearchUpgradeableConfig<TConfig> : DatabaseObject where TConfig : DatabaseObject
  {
    [SerializeField]
    private ConditionConfig<TConfig>[] m_conditionConfigs;

    public TConfig CurrentConfig
    {
      get
      {
        // Scans from the end, so later entries win. With three entries where only the first two
        // are met, the second is returned. If none is met, the result is null.
        for (int i = m_conditionConfigs.Length - 1; i >= 0; i--)
        {
          if (m_conditionConfigs[i].Requirement.AreRequirementsMet())
            return m_conditionConfigs[i].Config;
        }

        return default;
      }
    }
  }
  
  [Serializable]
  public class ConditionConfig<TConfig> where TConfig : DatabaseObject
  {
    [SerializeField]
    private Oblelin.Game.Research.UnlockRequirement.RequiredResearches m_requirement;
    
    [SerializeField]
    private TConfig m_config;

    public Oblelin.Game.Research.UnlockRequirement.IUnlockRequirement Requirement => m_requirement;
    public TConfig Config => m_config;
  }
}
