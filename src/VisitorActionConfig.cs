/*
 * Config action that either spawns a visitor through BaseNPCFactory or hires one that already
 * exists, chosen by m_visitorActionType. GetDescription gives matching editor text. The class is
 * marked obsolete in favour of BaseNPCActionConfig.
 */
using UnityEngine;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Oblelin.Engine.Events;
using System;

/// <summary>
/// Deprecated, please use BaseNPCActionConfig instead.
/// </summary>
[CreateAssetMenu(fileName = "VisitorActionConfig", menuName = "Oblelin/Config/Actions/VisitorActionConfig")]
[Obsolete("Please use BaseNPCActionConfig now. This script will stay until Jordan remove all old configs.")]
public class VisitorActionConfig : ActionConfig
{
    [SerializeField]
    private VisitorActionType m_visitorActionType;

    [SerializeField]
    private VisitorConfig m_visitorConfig = null;

    [SerializeField]
    private Vector3 m_spawnPosition = default;

    [SerializeField]
    private Vector3 m_spawnRotation = default;

    [SerializeField]
    private bool m_hireInstantly = false;

    public override void ExecuteAction()
    {
        switch (m_visitorActionType)
        {
            case VisitorActionType.SpawnVisitor:
                // Spawning creates a new entity from the visitor config and passes it to the
                // factory together with the serialized position, rotation and hire-instantly flag.
                BaseNPCFactory.CreateBaseNPC(
                    new BaseNPCSpawnData()
                    {
                        Position = m_spawnPosition,
                        Rotation = m_spawnRotation,
                        HireInstantly = m_hireInstantly
                    },
                    m_visitorConfig.CreateEntity()
                );
                break;
            case VisitorActionType.HireVisitorAsEmployee:
                // Hiring collects the entities built from this config into a TempJob native array,
                // and the using block disposes of the array afterwards.
                using (NativeArray<Entity> result = ECS.GetEntitiesByConfig(m_visitorConfig, Allocator.TempJob))
                {
                    // The hire is dispatched only when exactly one matching entity exists. Zero or
                    // several matches do nothing.
                    if (result.Length == 1)
                    {
                        // The payload is a tuple of the found entity and the ActionConfigHire hire
                        // type.
                        EventBus.Dispatch(VisitorEvents.HIRE, (result[0], VisitorHireType.ActionConfigHire));
                    }
                }
                break;
        }
    }

    public override string GetDescription()
    {
        string result = "";
        switch (m_visitorActionType)
        {
            case VisitorActionType.SpawnVisitor:
                // Both descriptions read the visitor config's name, so the config must be
                // assigned.
                result = $"{m_visitorConfig.Name} will come to your base";
                break;
            case VisitorActionType.HireVisitorAsEmployee:
                result = $"Hire {m_visitorConfig.Name} as your employee";
                break;
        }

        return result;
    }
}
