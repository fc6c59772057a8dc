using UnityEngine;

/// <summary>
/// Not sure, if this is a good idea, at least execute always for editor switching to game.
/// </summary>
[ExecuteAlways]
public class DayNightTrigger : MonoBehaviour
{
    [SerializeField] private bool m_IsNightTime;
    [SerializeField] private string m_NightTimeShaderName;

    /// <summary>
    /// ExecuteAlways makes this run in edit mode too. The global is 1 at night and 0 by day, and it
    /// is set only on enable.
    /// </summary>
    void OnEnable()
    {
        // empty named should not explode
        if (!string.IsNullOrEmpty(this.m_NightTimeShaderName))
        {
            Shader.SetGlobalFloat(this.m_NightTimeShaderName, this.m_IsNightTime ? 1f : 0f);
        }
    }
}
