/*
 * Defines a kill-boss objective. The logic resolves the boss and waits for a death in its
 * finishing phase. It then disables UI cancel input, makes the player invulnerable, and completes
 * after a configured delay with cancel re-enabled. If the boss cannot be resolved at setup, the
 * objective completes immediately. Destroy unhooks the death handler only while it is still
 * attached.
 */
using Oblelin.Engine;
using Oblelin.Game.AI;
using Oblelin.Game.Input;
using Game.AI.Scripts;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    [MissionObjectiveNode("Kill boss")]
    public class KillBossMissionObjectiveConfig : MissionObjectiveConfig
    {
        [Oblelin.Engine.Reference()]
        [SerializeField] UniqueId m_boss;

        [Min(0)]
        [SerializeField] int m_finishingPhase=1;

        [Min(0)]
        [SerializeField] float m_PostBossDeathDelay;

        public UniqueId Boss => m_boss;
        public int FinishingPhase => m_finishingPhase;

        public float PostBossDeathDelay => m_PostBossDeathDelay;

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new KillBossMissionObjectiveData();
        }

        public override IEnumerable<Oblelin.Engine.Assets.AssetRef<GameObject>> Addressables => Enumerable.Empty<Oblelin.Engine.Assets.AssetRef<GameObject>>();
    }

    public class KillBossMissionObjectiveData : MissionObjectiveData
    {
        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new KillBossMissionObjectiveLogic(this, configNode);
        }
    }

    public class KillBossMissionObjectiveLogic : MissionObjectiveLogic
    {
        private KillBossMissionObjectiveData m_data;
        private KillBossMissionObjectiveConfig m_config;
        private BossDamageable m_bossDamageable;
        /// <summary>
        /// Every kill-boss objective attaches this one shared affect instance to the player.
        /// </summary>
        private static readonly InvulnerableDamageAffect INVULNERABLE_AFFECT = new InvulnerableDamageAffect();

        private bool m_isBossKilled;
        private float m_bossKillTime;

        public KillBossMissionObjectiveLogic(KillBossMissionObjectiveData objectiveData,
            MissionObjectivesGraph.Node configNode)
            : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (KillBossMissionObjectiveConfig)configNode.Value;
        }

        public override MissionObjectiveData MissionObjectiveData => m_data;

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);
            m_isBossKilled = false;

            UniqueId bossId = m_config.Boss;

            if (bossId.TryGetMonoComponent(out BossDamageable b))
            {
                b.DeathEvent += OnBossDeath;
                m_bossDamageable = b;
                m_data.TargetIds.Add(bossId);
            }
            else
            {
                CompleteMissionObjective(MissionObjectiveStatus.Completed);
                return;
            }
        }

        public override bool Update()
        {
            // While the post-death delay runs, base.Update is skipped, so the base checks cannot
            // end the objective then. For example, with a delay of 2 and a kill at time 10, the
            // objective completes on the first frame at time 12 or later; a delay of 0 completes
            // it on the next Update.
            if (m_isBossKilled)
            {
                if (Time.time >= m_bossKillTime + m_config.PostBossDeathDelay)
                {
                    InputManager.UI.Cancel.Enable();
                    CompleteMissionObjective(MissionObjectiveStatus.Completed);
                    return true;
                }

                return false;
            }

            if (base.Update())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deaths before the finishing phase are ignored and leave the handler attached. For
        /// example, with a finishing phase of 1, a death while Phase is 0 does nothing.
        /// </summary>
        private void OnBossDeath()
        {
            if (m_bossDamageable.Phase >= m_config.FinishingPhase)
            {
                // Clearing the reference marks the handler as detached, so Destroy skips unhooking
                // it again.
                m_bossDamageable.DeathEvent -= OnBossDeath;
                m_bossDamageable = null;

                m_isBossKilled = true;
                m_bossKillTime = Time.time;

                // Cancel stays disabled until Update completes the objective after the delay.
                InputManager.UI.Cancel.Disable();

                if (GameData.Instance.TryGetPlayer(out GameObject playerGO)
                    && playerGO.TryGetComponent(out BaseDamageable damageable))
                {
                    damageable.AttachReceivingAffect(INVULNERABLE_AFFECT);
                }
            }
        }

        public override void Destroy()
        {
            if (m_bossDamageable != null)
            {
                m_bossDamageable.DeathEvent -= OnBossDeath;
                m_bossDamageable = null;
            }
        }
    }

}
