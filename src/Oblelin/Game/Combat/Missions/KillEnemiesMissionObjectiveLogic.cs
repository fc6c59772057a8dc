/*
 * Tracks the enemies named by the kill-enemies config and completes the objective when every
 * resolved enemy has died. Setup resolves each enemy and subscribes to its death, and each death
 * unhooks and removes that enemy. Destroy unhooks any enemies still alive.
 */
using Oblelin.Engine;
using Oblelin.Game.AI;
using Oblelin.Game.Combat.Missions;
using System.Collections.Generic;

namespace Oblelin.Game.Combat.Missions
{
    public class KillEnemiesMissionObjectiveLogic : MissionObjectiveLogic
    {
        private KillEnemiesMissionObjectiveData m_data;
        private KillEnemiesMissionObjectiveConfig m_config;
        private HashSet<BaseDamageable> m_enemies;

        public KillEnemiesMissionObjectiveLogic(KillEnemiesMissionObjectiveData objectiveData, MissionObjectivesGraph.Node configNode)
            : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (KillEnemiesMissionObjectiveConfig)configNode.Value;
        }

        public override MissionObjectiveData MissionObjectiveData => m_data;

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);

            m_enemies = new HashSet<BaseDamageable>();
            // Enemies whose reference fails to resolve are skipped, so they are neither required
            // nor listed as targets. If none resolve, the objective completes at once.
            for (var i = 0; i < m_config.Enemies.Length; i++)
            {
                UniqueId enemyId = m_config.Enemies[i];
                BaseDamageable enemyDamageable;
                if (enemyId.TryGetMonoComponent(out enemyDamageable))
                {
                    enemyDamageable.DeathOfEvent += OnEnemyDeath;
                    m_enemies.Add(enemyDamageable);

                    m_data.TargetIds.Add(enemyId);
                }
            }

            if (m_enemies.Count == 0)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
            }
        }

        public override bool Update()
        {
            if (base.Update())
            {
                return true;
            }

            return false;
        }

        private void OnEnemyDeath(BaseDamageable damageable)
        {
            damageable.DeathOfEvent -= OnEnemyDeath;
            m_enemies.Remove(damageable);

            // Progress is reported under the reference value on the dead enemy's object, and only
            // when that component is present.
            if (damageable.TryGetComponent(out ReferenceMonoComponent replacedData))
            {
                UpdateObjective(replacedData.Value);
            }

            // The last remaining death completes the objective; for example, with three resolved
            // enemies, the third death does.
            if (m_enemies.Count == 0)
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
            }
        }

        public override void Destroy()
        {
            foreach (var enemy in m_enemies)
            {
                enemy.DeathOfEvent -= OnEnemyDeath;
            }
            m_enemies.Clear();
        }
    }
}
