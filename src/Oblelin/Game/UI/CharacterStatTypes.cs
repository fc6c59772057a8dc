/*
 * Small data carriers for the character UI. AttributePointChangeData records one attribute change
 * and whether it came from a slider. CharacterSkillPack pairs a character entity with a skill
 * node. Its hash, text form and validity check treat a missing or destroyed node through Unity's
 * object-to-bool test.
 */
using Oblelin.Engine;
using Oblelin.Game.Character;
using Oblelin.Game.Item;
using Game.Combat.Scripts.Skills.SkillTree;
using I2.Loc;
using Sirenix.OdinInspector;
using System;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public struct AttributePointChangeData
    {
        public CharacterAttribute Attribute;
        public int ChangedValue;
        public bool IsFromSlider;

        public AttributePointChangeData(CharacterAttribute attribute, int changedValue, bool isFromSlider)
        {
            Attribute = attribute;
            ChangedValue = changedValue;
            IsFromSlider = isFromSlider;
        }
    }

    /// <summary>
    /// Because SkillNode is a Unity object, the conditional checks below count both a null
    /// reference and a destroyed asset as "no skill".
    /// </summary>
    [Serializable]
    public struct CharacterSkillPack
    {
        public Entity CharacterEntity;
        public SkillNodeConfig SkillNode;

        public CharacterSkillPack(Entity entity, SkillNodeConfig skill)
        {
            CharacterEntity = entity;
            SkillNode = skill;
        }

        /// <summary>
        /// Starts from 13 and folds each part in with a factor of 7, so the result is (13*7 +
        /// entityHash)*7 + nodeHash. When the node is absent, the node step is skipped and only
        /// 13*7 + entityHash remains.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 13;
            hash = (hash * 7) + CharacterEntity.GetHashCode();
            hash = SkillNode ? (hash * 7) + SkillNode.GetHashCode() : hash;
            return hash;
        }

        public override string ToString()
        {
            return SkillNode ? $"{CharacterEntity}_{SkillNode.SkillConfig.Name}" : $"{CharacterEntity}_NoSkill ";
        }

        /// <summary>
        /// Valid only when both the node and the SkillConfig it references test as live objects.
        /// </summary>
        public bool IsValid()
        {
            return SkillNode && SkillNode.SkillConfig;
        }
    }
}
