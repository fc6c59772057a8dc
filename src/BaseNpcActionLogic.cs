/*
 * Spawns a base NPC at a scene transform, either from a set config or as a generated visitor. It
 * can then wait for that NPC's spawn event to start a dialog graph and run follow-up actions. The
 * spawned entity is kept in a field so the spawn listener can pick out the right character, and
 * the listener removes itself once it finds the match.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Oblelin.Game.Dialog;
using Game.General.Scripts.Player;
using Game.General.Scripts.Player.Base;
using Unity.Entities;
using UnityEngine;

public class BaseNpcActionLogic : ActionLogic
{
    [SerializeField] bool m_isConfigNpc = true;
    [SerializeField] Transform m_spawnTransform;
    [SerializeField] BaseNPCConfig m_npc;
    [SerializeField] bool m_hireInstantly = true;
    [SerializeField] bool m_triggerDialogInteraction;
    [SerializeField] Graph m_actionGraph;
    
    /// <summary>
    /// Holds the running dialog task; it is cleared when the graph finishes.
    /// </summary>
    Task m_task;
    Entity m_visitorEntity;
    VisitorLogic m_visitorLogic;
    [SerializeField] List<ActionConfig> m_actions = new List<ActionConfig>();
    [SerializeField] bool m_triggerActionsOnSpawn;
    
    public override void ExecuteAction()
    {
        base.ExecuteAction();
        if (m_isConfigNpc)
        {
            var spawnData = new BaseNPCSpawnData
            {
                Position = m_spawnTransform.position,
                Rotation = m_spawnTransform.rotation.eulerAngles,
                HireInstantly = m_hireInstantly
            };

            m_visitorEntity = m_npc.CreateEntity();
            BaseNPCFactory.CreateBaseNPC(spawnData, m_visitorEntity);
        }
        else
        {
            var spawnData = new BaseNPCSpawnData
            {
                Position = m_spawnTransform.position,
                Rotation = m_spawnTransform.rotation.eulerAngles,
                HireInstantly = m_hireInstantly
            };

            m_visitorEntity = VisitorGenerator.GenerateVisitor();
            BaseNPCFactory.CreateBaseNPC(spawnData, m_visitorEntity);
        }
        
        if (m_triggerDialogInteraction)
        {
            // The spawn listener is only added here, so the on-spawn actions in OnCharacterSpawned
            // also need m_triggerDialogInteraction to be set.
            EventBus.AddListener<(Entity, BaseCharacterLogic)>(CharacterEvents.SPAWN, OnCharacterSpawned);
        }
    }

    void OnCharacterSpawned((Entity entity, BaseCharacterLogic logic) data)
    {
        // Spawns of other entities leave the listener in place so it keeps waiting for this one.
        if (m_visitorEntity != data.entity)
            return;
        
        var visitorLogic = data.logic as VisitorLogic;
        if (visitorLogic != null)
        {
            m_visitorLogic = visitorLogic;
            m_visitorLogic.DualInteractionLogic.OnInteractWithPlayer();
            // Marks the visitor as interacting with the player, then plays the graph at high
            // priority; the continuation resets the interaction state afterwards.
            m_task = Singleton<DialogExecuteManager>.Instance.Play(m_actionGraph,priority: DialogPriority.High)
                .UnityContinueWith(GraphExecutionFinished);
        }

        if (m_triggerActionsOnSpawn)
        {
            ActionSystem.ExecuteActionConfigs("BaseNPCLogic of " + gameObject.name, m_actions);
        }
        
        EventBus.RemoveListener<(Entity, BaseCharacterLogic)>(CharacterEvents.SPAWN, OnCharacterSpawned); 
    }

    /// <summary>
    /// Relies on m_visitorLogic having been set in OnCharacterSpawned before the graph started.
    /// </summary>
    void GraphExecutionFinished()
    {
        m_task = null;
        m_visitorLogic.DualInteractionLogic.InteractionState = VisitorInteractState.NoInteraction;
    }
}
