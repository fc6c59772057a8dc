/*
 * Asset action that either spawns a base NPC from its config at a fixed position and rotation, or
 * hires the existing entity of that config by dispatching a hire event. GetDescription builds
 * matching player-facing text from the config name.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/Actions/BaseNPCActionConfig")]
public class BaseNPCActionConfig : ActionConfig
{
    [SerializeField] BaseNPCActionType m_baseNPCActionType;
    [SerializeField] BaseNPCConfig m_baseNPCConfig; 
    [SerializeField] Vector3 m_spawnPosition;
    [SerializeField] Vector3 m_spawnRotation;
    [SerializeField] bool m_hireInstantly;

    public override void ExecuteAction()
    {
        switch (m_baseNPCActionType)
        {
            case BaseNPCActionType.Spawn:
                var spawnData = new BaseNPCSpawnData
                {
                    Position = m_spawnPosition,
                    Rotation = m_spawnRotation,
                    HireInstantly = m_hireInstantly
                };

                var entity = m_baseNPCConfig.CreateEntity();

                BaseNPCFactory.CreateBaseNPC(spawnData, entity);
                break;
            case BaseNPCActionType.Hire:
                using (var allEntitiesArray =
                       ECS.GetEntitiesByConfig(m_baseNPCConfig, Allocator.TempJob))
                {
                    // Hiring only happens when exactly one entity uses this config; with none or
                    // several, nothing is dispatched. The using block disposes the TempJob array
                    // in either case.
                    if (allEntitiesArray.Length == 1)
                    {
                        EventBus.Dispatch(VisitorEvents.HIRE,(allEntitiesArray[0],VisitorHireType.ActionConfigHire));
                    }
                }
                break;
        }
    }

    public override string GetDescription()
    {
        // Any type other than Spawn or Hire returns this empty description.
        var description = "";
        switch (m_baseNPCActionType)
        {
            case BaseNPCActionType.Spawn:
                description = $"{m_baseNPCConfig.Name} will come to your base";
                break;
            case BaseNPCActionType.Hire:
                description = $"Hire {m_baseNPCConfig.Name} as your employee";
                break;
        }
        return description;
    }
}
