/*
 * Hands a mission objective off to a scene script and waits until that script reports it has
 * finished. The objective logic looks up an OutsideLogicBase component through the config's id and
 * passes it an event data object. The script runs its configured actions and its StartLogic hook,
 * then calls FinishedOutsideLogic. That dispatches the same event data on the event bus, and the
 * objective completes when it receives it.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Combat.Missions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
    public class OutsideLogicBase : MonoBehaviour
    {
        /// <summary>
        /// Run at the start of OnLogicStart, before StartLogic.
        /// </summary>
        [SerializeField] private List<ActionLogic> m_actionLogics = new List<ActionLogic>();
        [SerializeField] private List<ActionConfig> m_actionConfigs = new List<ActionConfig>();

        private MissionObjectiveEventData m_missionEventData;
        public void OnLogicStart(MissionObjectiveEventData eventData)
        {
            // Kept so that FinishedOutsideLogic can send back the exact object this objective
            // passed in, which is how the objective recognises its own finish event.
            m_missionEventData = eventData;
            ActionSystem.ExecuteActionLogics(gameObject, m_actionLogics);
            ActionSystem.ExecuteActionConfigs(this.gameObject.name, m_actionConfigs);

            StartLogic();
        }

        /// <summary>
        /// Hook for subclasses. Either this hook or later code is expected to call
        /// FinishedOutsideLogic.
        /// </summary>
        public virtual void StartLogic()
        {

        }

        public void FinishedOutsideLogic()
        {
            // The dispatch waits on a one-millisecond delay and is routed through
            // UnityContinueWith, so it is not raised inside the caller's own call.
            Task.Delay(1).UnityContinueWith(() => {
                EventBus.Dispatch(MissionObjectiveEvents.OBJECTIVE_MIDDLE_LOGIC_OVER, m_missionEventData);
            });
        }

    }

    [MissionObjectiveNode("OutsideLogic")]
    public class OutsideLogicMissionObjectiveConfig : MissionObjectiveConfig
    {
        [SerializeField] [Reference(null)] private UniqueId m_targetLogic;

        public OutsideLogicBase TargetLogic
        {
            get
            {
                // Resolves the id on every access. It returns null when no OutsideLogicBase is
                // found.
                if (m_targetLogic.TryGetMonoComponent(out OutsideLogicBase outsideLogic))
                {
                    return outsideLogic;
                }
                return null;
            }
        }

        public override MissionObjectiveData CreateMissionObjectiveData()
        {
            return new OutsideLogicMissionObjectiveData();
        }

        public override IEnumerable<Engine.Assets.AssetRef<GameObject>> Addressables => Enumerable.Empty<Engine.Assets.AssetRef<GameObject>>();
    }

    public class OutsideLogicMissionObjectiveData : MissionObjectiveData
    {
        public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
        {
            return new OutsideLogicMissionObjectiveLogic(this, configNode);
        }
    }

    public class OutsideLogicMissionObjectiveLogic : MissionObjectiveLogic
    {
        private OutsideLogicMissionObjectiveData m_data;
        private OutsideLogicMissionObjectiveConfig m_config;
        /// <summary>
        /// The object handed to the target script. The finish handler only accepts events that
        /// carry this same object.
        /// </summary>
        private MissionObjectiveEventData m_startEventData;

        public override MissionObjectiveData MissionObjectiveData => m_data;

        public OutsideLogicMissionObjectiveLogic(OutsideLogicMissionObjectiveData objectiveData, MissionObjectivesGraph.Node configNode)
            : base(objectiveData, configNode)
        {
            m_data = objectiveData;
            m_config = (OutsideLogicMissionObjectiveConfig)configNode.Value;
        }

        public override void Setup(MissionData missionData)
        {
            base.Setup(missionData);
            // Subscribes before starting the target script, so a finish dispatched soon after the
            // start is still heard.
            EventBus.AddListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_MIDDLE_LOGIC_OVER, OnFinishLogic);
            // With no resolvable target script, nothing is started and no finish event will match.
            if(m_config.TargetLogic != null)
            {
                m_startEventData = new MissionObjectiveEventData(m_data, ConfigNode);
                m_config.TargetLogic.OnLogicStart(m_startEventData);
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

        /// <summary>
        /// Completes on a middle-logic-over event that carries the event data this objective
        /// passed to its target script.
        /// </summary>
        private void OnFinishLogic(MissionObjectiveEventData eventData)
        {
            if (m_startEventData.Data == null || eventData != m_startEventData)
            {
                return;
            }
            CompleteMissionObjective(MissionObjectiveStatus.Completed);
        }

        public override void Destroy()
        {
            // Removes the subscription made in Setup.
            EventBus.RemoveListener<MissionObjectiveEventData>(MissionObjectiveEvents.OBJECTIVE_MIDDLE_LOGIC_OVER, OnFinishLogic);
        }
    }
}
