// Stand-in for UnityEngine.Behaviour: a component that can be enabled; a MonoBehaviour gets OnEnable/OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Disabled;

        public bool enabled
        {
            get => !m_Disabled;
            set
            {
                if (m_Disabled != value)
                {
                    return;
                }
                m_Disabled = !value;
                if (this is MonoBehaviour behaviour)
                {
                    ScriptRunner.OnEnabledChanged(behaviour);
                }
            }
        }

        public bool isActiveAndEnabled => this is MonoBehaviour behaviour ? behaviour.m_EnableCalled : !m_Disabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }
}
