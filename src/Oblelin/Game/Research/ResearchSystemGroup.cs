/*
 * Places the research systems in the simulation group and gives them shared queries over science
 * labs and over research entities: all of them, and those marked locked, unlocked or done. The
 * state checks narrow one query to a single config through its shared-component filter and count
 * the matches. A research's state is therefore whichever marker component it currently carries. On
 * a new game the group creates one entity per research config found in the object database. The
 * listener added in OnCreate is removed in OnDestroy.
 */
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research.UnlockRequirement;
using Engine.GeneralECS.Runtime.Common;
using System.Collections.Generic;
using Unity.Entities;

namespace Oblelin.Game.Research
{
    [UpdateInGroup(typeof(SimulationSystemGroup))]
    public partial class ResearchSystemGroup
        : ComponentSystemGroup
    {
        private EntityQuery m_scienceLabs;
        public EntityQuery ScienceLabs => m_scienceLabs;

        private EntityQuery m_allResearchQuery;
        public EntityQuery AllResearches => m_allResearchQuery;

        private EntityQuery m_lockedQuery;

        private EntityQuery m_unlockedQuery;

        private EntityQuery m_researchedQuery;

        protected override void OnCreate()
        {
            base.OnCreate();

            m_scienceLabs = EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = new[]{
                    ComponentType.ReadOnly<ScienceLabComponent>()
                }
            });
            
            m_allResearchQuery = EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = new[]
                {
                    ComponentType.ReadOnly<ResearchComponent>(),
                    ComponentType.ReadOnly<ConfigComponent>()
                }
            });

            m_lockedQuery = EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = new[]
                {
                    ComponentType.ReadOnly<ResearchComponent>(),
                    ComponentType.ReadOnly<EntityLockedComponent>(),
                    ComponentType.ReadOnly<ConfigComponent>()
                }
            });
               
            m_unlockedQuery = EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = new[]
                {
                    ComponentType.ReadOnly<ResearchComponent>(),
                    ComponentType.ReadOnly<EntityUnlockedComponent>(),
                    ComponentType.ReadOnly<ConfigComponent>()
                }
            });

            m_researchedQuery = EntityManager.CreateEntityQuery(new EntityQueryDesc
            {
                All = new[]
                {
                    ComponentType.ReadOnly<ResearchComponent>(),
                    ComponentType.ReadOnly<ResearchDoneComponent>(),
                    ComponentType.ReadOnly<ConfigComponent>()
                }
            });

            // Research entities are created only when NEW_GAME is raised, not when this group is
            // created.
            EventBus.AddListener(GameEvents.NEW_GAME, CreateResearchEntities);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            EventBus.RemoveListener(GameEvents.NEW_GAME, CreateResearchEntities);
        }

        public Entity FindResearchEntity(ResearchConfig config) => ECS.GetSingletonByConfig(config);
        public bool IsLocked(ResearchConfig config)
        {
            // The filter replaces any earlier one and stays on the query afterwards, so each check
            // sets its own filter before counting.
            m_lockedQuery.SetSharedComponentFilter<ConfigComponent>(new ConfigComponent { Value = config });
            // Any matching entity counts. If no entity exists for this config, the result is
            // false.
            return m_lockedQuery.CalculateEntityCount() > 0;
        }

        public bool IsUnlocked(ResearchConfig config)
        {
            m_unlockedQuery.SetSharedComponentFilter<ConfigComponent>(new ConfigComponent { Value = config });
            return m_unlockedQuery.CalculateEntityCount() > 0;
        }

        public bool IsResearched(ResearchConfig config)
        {
            // This returns true once ResearchProgressSystem has added ResearchDoneComponent to the
            // research's entity.
            m_researchedQuery.SetSharedComponentFilter<ConfigComponent>(new ConfigComponent { Value = config });
            return m_researchedQuery.CalculateEntityCount() > 0;
        }

        private void CreateResearchEntities()
        {
            ICollection<ResearchConfig> researches = SingletonScriptableObject<ObjectDatabase>.Instance.GetObjectsList<ResearchConfig>(null, null);

            foreach (var research in researches)
            {
                // Each config builds its own entity. A second NEW_GAME event runs this loop again
                // for every config.
                research.CreateEntity();
            }
        }
    }
}
