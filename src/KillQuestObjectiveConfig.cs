/*
 * Asset describing a kill objective: its KillQuestObjectiveType and the list of target ids that
 * must die. SelfCreate builds a KillQuestObjectiveData from it, and that constructor casts the
 * config back to this type.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.Character;
using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "KillQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/KillQuestObjectiveConfig")]
public class KillQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] private KillQuestObjectiveType m_killQuestObjectiveType;
    public KillQuestObjectiveType KillQuestObjectiveType => m_killQuestObjectiveType;

    [SerializeField] private List<UniqueId> m_killTargets = new List<UniqueId>();

    public List<UniqueId> KillTargets => m_killTargets;

    [SerializeField] private CharacterEntityConfig m_targetSampleConfig;

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new KillQuestObjectiveData(questObjectiveConfig);
    }
}
