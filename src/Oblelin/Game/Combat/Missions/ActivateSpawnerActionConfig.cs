/*
 * Mission action asset that first runs the base action behaviour, then walks its referenced ids
 * and activates each one that resolves to a BaseSpawner component. Ids that don't resolve to a
 * spawner are skipped without any error.
 */
using Oblelin.Engine;
using UnityEngine;
using OblelinEvent = Oblelin.Engine.Events.EventBus;
using Game.Combat.Missions;

namespace Oblelin.Game.Combat.Missions
{
    [CreateAssetMenu(fileName = "ActivateSpawnerActionConfig", menuName = "Oblelin/Config/Actions/ActivateSpawnerActionConfig")]
    public class ActivateSpawnerActionConfig : ActionConfig
    {
        [SerializeField, Reference] private UniqueId[] m_spawners;
        
        public override void ExecuteAction()
        {
            base.ExecuteAction();
            for (int i = 0; i < m_spawners.Length; i++)
            {
                if(m_spawners[i].TryGetMonoComponent<BaseSpawner>(out var spawner))
                {
                    spawner.Activate();
                }
            }
        }
    }
}
