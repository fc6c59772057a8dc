/*
 * Marker for creature model prefabs that makes an Animator required.
 */
using UnityEngine;
using Animator = UnityEngine.Animator;

namespace Game.Character.Scripts.Prefab
{
    [RequireComponent(typeof(Animator))]
    public class CreatureModel : Base.BaseCharacterModel
    {
    }
}
