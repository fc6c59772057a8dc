/*
 * Database asset that lists the passive and active skill configs of a character. Both arrays carry
 * GraphIgnore and are exposed read-only as arrays. Callers can still change the array elements.
 */
using Engine.OperationGraph;
using Game.Combat.Scripts.Skills.Base;
using Game.General.Scripts.Player;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.Character.Scripts.Skills.Base
{
    [CreateAssetMenu(fileName = "BaseSkillLogicConfig", menuName = @"Characters/Skills/BaseSkillLogicConfig", order = 0)]
    public class BaseSkillLogicConfig : DatabaseObject
    {
        [SerializeField, GraphIgnore] private BasePassiveSkillConfig[] m_passiveSkillConfigs;
        [SerializeField, GraphIgnore] private BaseActiveSkillConfig[] m_activeSkillConfigs;
        public BasePassiveSkillConfig[] PassiveSkillConfigs => m_passiveSkillConfigs;
        public BaseActiveSkillConfig[] ActiveSkillConfigs => m_activeSkillConfigs;
    }
}
