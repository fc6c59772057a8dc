/*
 * Runtime state of one run of a mission: its status, one data entry per objective config, the
 * currently active objective logic, and counters for the run. The constructor and Reset walk the
 * config's objective graph from each start node, creating Inactive data once for every reachable
 * objective, and create logic only for the start nodes. MoveToNextStep destroys the current logic
 * and creates logic for their successor nodes, reusing the data made earlier. The config is kept
 * in a LazyConfig and resolved with Get when needed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Unity.Properties;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Equipment;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Oblelin.Game.WorldMap;
using Game.Combat.Scripts.Equipment.Base;

namespace Oblelin.Game.Combat.Missions
{
    public class MissionData
    {
        [SerializeField] private MissionStatus m_missionStatus;
        [DontCreateProperty] private List<MissionObjectiveLogic> m_activeObjectives = new List<MissionObjectiveLogic>();
        /// <summary>
        /// Keyed by objective config, so an objective reached along several paths of the graph
        /// still has a single data entry.
        /// </summary>
        [DontCreateProperty] private Dictionary<MissionObjectiveConfig, MissionObjectiveData> m_objectiveDatas = new Dictionary<MissionObjectiveConfig, MissionObjectiveData>();
        [SerializeField] private string m_missionConfigName;
        [SerializeField] private LazyConfig m_config;

        public MissionStatus MissionStatus => m_missionStatus;
        /// <summary>
        /// Resolved through the LazyConfig on each access.
        /// </summary>
        public MissionConfig Config => m_config.Get<MissionConfig>();
        public IEnumerable<MissionObjectiveData> ObjectiveDatas => m_objectiveDatas.Values;
        public List<MissionObjectiveLogic> ActiveObjectives => m_activeObjectives;

        public MissionObjectiveData GetObjective(MissionObjectiveConfig config)
        {
            // Throws KeyNotFoundException for a config that has no entry.
            return m_objectiveDatas[config];
        }

        public PointOfInterestType PoIType { get; set; }

        public float DamageReceived { get; set; }

        public float DamageDealt { get; set; }

        public float Duration { get; set; }

        public int EnemyKilled { get; set; }

        public int SurvivedWaves { get; set; }

        public bool HasWave { get; set; }

        public bool UsedAbility { get; set; }

        public EquipmentBufferData SavedPrimaryWeapon { get; set; }
        public EquipmentBufferData SavedSecondaryWeapon { get; set; }
        public void SetObjective(MissionObjectiveConfig config, MissionObjectiveData data)
        {
            // The indexer adds a new entry or overwrites an existing one, so a repeated config
            // never throws.
            m_objectiveDatas[config] = data;
        }

        public bool HasNextObjectiveSet
        {
            get
            {
                // True as soon as any active objective has at least one successor; with no active
                // objectives the result is false.
                foreach (MissionObjectiveLogic activeObjective in m_activeObjectives)
                {
                    if (activeObjective.ConfigNode.Next.Count > 0)
                        return true;
                }
                
                return false;
            }
        }

        /// <summary>
        /// Depth-first walk of the graph. The ContainsKey guard skips nodes already created and
        /// stops recursion there, so shared or looping successors are created once; for A→B, A→C
        /// and B→C, C's data is made on its first visit and the second visit returns at once.
        /// </summary>
        private void CreateObjectivesList(MissionObjectivesGraph.Node objectiveNode)
        {
            if (objectiveNode == null)
            {
                return;
            }

            if (!m_objectiveDatas.ContainsKey(objectiveNode.Value))
            {
                var data = objectiveNode.Value.CreateMissionObjectiveData();

                data.ObjectiveStatus = MissionObjectiveStatus.Inactive;

                m_objectiveDatas.Add(objectiveNode.Value, data);

                foreach (var objective in objectiveNode.Next)
                {
                    CreateObjectivesList(objective);
                }
            }
        }

        #region constructor

        public MissionData()
        {

        }

        public MissionData(MissionConfig mission)
        {
            m_config = mission;
            m_missionConfigName = mission != null ? mission.name : "NO CONFIG";
            foreach (var node in mission.Objectives.StartNodes)
            {
                CreateObjectivesList(node);
                // Only start nodes get logic here; later objectives stay as Inactive data until
                // MoveToNextStep reaches them.
                m_activeObjectives.Add(m_objectiveDatas[node.Value].CreateLogic(node));
            }
        }

        #endregion

        public void MoveToNextStep()
        {
            var activeObjectivesToAdd = new List<MissionObjectiveLogic>();
            // Tracks successors already queued, so for A→C and B→C only one logic for C is
            // created.
            var objectivesToAdd = new HashSet<MissionObjectiveConfig>();
            foreach (var logic in m_activeObjectives)
            {
                // Each outgoing logic is destroyed before its successors' logic is created.
                logic.Destroy();
                foreach (var node in logic.ConfigNode.Next)
                {
                    if (!objectivesToAdd.Contains(node.Value))
                    {
                        objectivesToAdd.Add(node.Value);
                        // The lookup succeeds for nodes reachable from a start node, since
                        // CreateObjectivesList made data for all of them.
                        activeObjectivesToAdd.Add(m_objectiveDatas[node.Value].CreateLogic(node));
                    }
                }
            }
            // The list is swapped only after the loop, which avoids changing it while iterating
            // it; when no active objective has successors it ends up empty.
            m_activeObjectives.Clear();
            m_activeObjectives.AddRange(activeObjectivesToAdd);
        }

        public void AddRewards()
        {
            // With no warehouse storage, no rewards are added and nothing is logged.
            var warehouse = InventorySystem.Instance.GetStorage(StorageType.Warehouse);

            if (warehouse != null)
            {
                ItemQuantity rewardToAdd;
                var missionConfig = m_config.Get<MissionConfig>();
                for (int i = 0; i < missionConfig.MissionRewards.Count; i++)
                {
                    rewardToAdd = missionConfig.MissionRewards[i];
                    // Each reward is checked on its own: one that does not fit is logged and
                    // skipped, and later rewards may still be added.
                    if (warehouse.CanAdd(rewardToAdd))
                        warehouse.Add(rewardToAdd);
                    else
                    {
                        Debug.LogError("Warehouse Inventory is full");
                    }
                }
            }
        }


        public void Reset()
        {
            // HasWave, PoIType and the saved weapons are not touched here and keep their values.
            m_missionStatus = MissionStatus.Inactive;
            m_activeObjectives.Clear();
            // Clearing the data is needed because the ContainsKey guard in CreateObjectivesList
            // would otherwise keep the old entries and their statuses.
            m_objectiveDatas.Clear();

            EnemyKilled = 0;
            DamageDealt = 0;
            Duration = 0;
            SurvivedWaves = 0;
            UsedAbility = false;
            DamageReceived = 0;

            foreach (var node in m_config.Get<MissionConfig>().Objectives.StartNodes)
            {
                CreateObjectivesList(node);
                m_activeObjectives.Add(m_objectiveDatas[node.Value].CreateLogic(node));
            }
        }

        public void SetMissionStatus(MissionStatus missionStatus)
        {
            m_missionStatus = missionStatus;
        }

        public GameObject GetNearestMissionMarker()
        {
            GameObject nearestMarker = null;
            foreach (var objective in ActiveObjectives)
            {
                // Skips null logic, objectives with no marker and objectives already Completed.
                if (objective == null || objective.GetNearestMissionMarker() == null || objective.MissionObjectiveData.ObjectiveStatus == MissionObjectiveStatus.Completed)
                    continue;

                if (nearestMarker == null)
                {
                    nearestMarker = objective.GetNearestMissionMarker();
                    if (nearestMarker == null)
                        continue;
                }

                // The current nearest is compared with each candidate's distance to the player;
                // markers 5 and 3 units away leave the 3-unit one, and the first candidate
                // compares with itself and is kept.
                float currentDistance = Vector3.Distance(GameData.Instance.Player.transform.position, nearestMarker.transform.position);
                if(Vector3.Distance(GameData.Instance.Player.transform.position, objective.GetNearestMissionMarker().transform.position) < currentDistance)
                {
                    nearestMarker = objective.GetNearestMissionMarker();
                }
            }

            // Null when no active objective offers a marker.
            return nearestMarker;
        }
    }
}
