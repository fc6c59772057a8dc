/*
 * Creatable asset that wraps one serialized BaseLevelData, so level progression values can be
 * edited in the inspector and read through LevelData.
 */
using Oblelin.Engine.GeneralECS.Common;
using UnityEngine;

namespace Game.Character.Scripts.Level
{
    [CreateAssetMenu(fileName = "LevelDataConfig", menuName = "Characters/Mastery/LevelDataConfig", order = 0)]
    public class LevelDataConfig : ScriptableObject
    {
        [SerializeField] private BaseLevelData m_levelData;

        public BaseLevelData LevelData => m_levelData;
    }
}
