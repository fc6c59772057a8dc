/*
 * Stores the shield settings as a Unity asset and creates the shield skill. Health, scale and
 * offset go to the shield's Setup, and duration is in seconds. StartEvent is a Wwise event posted
 * on the owner's object when the shield is cast.
 */
using AK.Wwise;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;
using Event = AK.Wwise.Event;

namespace Game.Combat.Scripts.Skills
{
    [CreateAssetMenu(fileName = nameof(EnergyShieldActiveSkillConfig), 
        menuName = "Skills/Active/" + nameof(EnergyShieldActiveSkillConfig), 
        order = 0)]
    public class EnergyShieldActiveSkillConfig : BaseActiveSkillConfig
    {
        [SerializeField] private float m_duration;
        [SerializeField] private float m_scale;
        [SerializeField] private float m_health;
        [SerializeField] private Vector3 m_offset;
        [SerializeField] private Skills.EnergyShield.EnergyShieldModel m_model;
        [SerializeField] private Event m_startEvent;
        
        public float Duration => m_duration;
        public float Scale => m_scale;
        public float Health => m_health;
        public Vector3 Offset => m_offset;
        public Skills.EnergyShield.EnergyShieldModel Model => m_model;
        public Event StartEvent => m_startEvent;

        public override BaseSkill Create()
        {
            return new EnergyShieldActiveSkill(this);
        }
    }
}
