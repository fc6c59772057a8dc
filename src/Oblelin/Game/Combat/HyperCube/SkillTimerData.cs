/*
 * Serializable inspector pair of a skill id and a time, exposed to code read-only.
 */
using System;
using UnityEngine;
namespace Oblelin.Game.Combat.HyperCube
{
    [Serializable]
    public class SkillTimerData
    {
        [SerializeField] string skillId = "";
        public string SkillId => skillId;
        [SerializeField] float time;
        public float Time => time;
    }
}
