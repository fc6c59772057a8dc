/*
 * Caches the animator and movement logic in Awake, then in Start sets the animator's gender
 * parameter from the character entity's GenderComponent.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.AI;
using UnityEngine;

public class VisitorAnimationLogic : RootMotionAIAnimationLogic
{
    [SerializeField]
    protected int m_maleParam = default;

    private void Awake()
    {
        Animator = GetComponent<Animator>();
        m_movementLogic = GetComponent<AIMovementLogic>();
    }

    void Start()
    {
        var npc = GetComponent<BaseNpcLogic>();
        
        // Setup animation based on gender
        if (!npc.CharacterEntity.Has<GenderComponent>())
        {
            // Without a gender the parameter is left untouched.
            Debug.LogError($"{gameObject.name} has no gender assigned");
            return;
        }

        var genderComponent = npc.CharacterEntity.Get<GenderComponent>();
        // Male maps to 1 and any other gender maps to 0.
        Animator.SetFloat(m_maleParam, genderComponent.Gender == Gender.Male ? 1 : 0);
    }
}
