/*
 * Drives a node-graph processor while the owner rolls and drops bandaid models along the roll
 * path. A RollEvents.START that arrives off cooldown records the start position and sets the
 * running flag. From then on, each Execute ticks the graph. The graph calls the NMethod-tagged
 * methods to drop models and finally calls SkillEnded, which clears the flag and starts the
 * cooldown. The skill and its Animator are registered with the processor so the graph can call
 * those methods and bind that property.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.General.Runtime.BitMasks;
using Engine.NGraph.Runtime;
using Game.Combat.Scripts.Skills.Base;
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.VFX;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Game.Combat.Scripts.Skills
{
    [NSubject]
    public class BandaidStashPassiveSkill : BasePassiveSkill<BandaidStashPassiveSkillConfig>
    {
        /// <summary>
        /// Taken from ObjectPool in Init and returned through NProcessorPool in Destroy.
        /// </summary>
        private NProcessor m_processor;
        private BandaidModel m_model;
        /// <summary>
        /// Gate for Execute: set in StartProcess, cleared only when the graph calls SkillEnded.
        /// </summary>
        private bool m_isThisPassiveSkillRunning;
        private Vector3 m_startPosition;
        
        public BandaidStashPassiveSkill(BandaidStashPassiveSkillConfig config) : base(config) { }

        public override void Init()
        {
            base.Init();

            // Graph Config Processor
            m_processor = ObjectPool<NProcessor>.Pop().Init(Config.GraphConfig.EntryNode, Config.GraphConfig);
            
            // NSubject Targets (Injection)
            m_processor.Add(this);
            // Registered so the graph can reach the NProperty-marked Animator.
            m_processor.Add(Animator);
            
            // This listener is added without an owner context, unlike the per-owner listeners in
            // the other skills.
            EventBus.AddListener(RollEvents.START, StartProcess);
        }
        
        private void StartProcess()
        {
            if (IsCooldown)
            {
                return;
            }
            
            // The roll origin is saved for OnPowerRollBegin and for the midpoint in
            // OnPowerRollEnd.
            m_startPosition = Owner.Value.transform.position;
            m_isThisPassiveSkillRunning = true;
        }

        public override void Destroy()
        {
            base.Destroy();
            
            NProcessorPool.DestroyPush(m_processor);
            
            m_processor.Remove(Animator);
            m_processor.Remove(this);
            
            EventBus.RemoveListener(RollEvents.START, StartProcess);
        }

        private void InstantiateModel(Vector3 position, bool isCollisionReleased)
        {
            // Each call pops a new model from the pool keyed by Config.Model. m_model keeps only
            // the most recent one.
            m_model = BehaviourPool<BandaidModel, BandaidPool>.Get(Config.Model).Pop();
            m_model.gameObject.SetActive(true);
            m_model.transform.position = position;
            m_model.Owner = Owner;
            m_model.Config = Config;
            m_model.LayerMask = Config.ColliderLayerMask;
            // Set before Init is called on the model: true for models placed at the roll start or
            // at the midpoint, false for models dropped where the owner stands.
            m_model.CanCollideByOwnerReleaseFlag = isCollisionReleased;
            m_model.Init();

            // The drop sound is posted on the model's own GameObject.
            Config.BandaidDropEvent.Post(m_model.gameObject);
        }

        [NMethod]
        public void DropBandaid()
        {
            InstantiateModel(Owner.Value.transform.position, false);
        }

        [NMethod]
        public void OnPowerRollBegin()
        {
            InstantiateModel(m_startPosition, true);
        }
        
        [NMethod]
        public void OnPowerRollEnd()
        {
            // Halfway point: a start of (0,0,0) and a current position of (4,0,2) give (2,0,1).
            // One model goes there and a second goes at the current position.
            var middlePosition = Vector3.Lerp(m_startPosition, Owner.Value.transform.position, 0.5f);
            InstantiateModel(middlePosition, true);
            InstantiateModel(Owner.Value.transform.position, false);
        }

        [NMethod]
        public void SkillEnded()
        {
            m_isThisPassiveSkillRunning = false;
            // The cooldown starts only when the graph signals the end, not when the roll starts.
            ResetCooldown();
        }

        [NProperty]
        public override Animator Animator { get; set; }

        public override bool Execute()
        {
            // While not running, the graph is not ticked at all.
            if (!m_isThisPassiveSkillRunning)
            {
                return false;
            }
            
            // Returns true only while the graph is running.
            return (m_processor.Process() == NState.RUNNING) ? true : false;
        }
    }
}
