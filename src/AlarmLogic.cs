/*
 * Drives a flashing alarm. ActivateAlarm and DeactivateAlarm toggle a flag and swap which of two
 * display objects is shown. While the flag is set, Update moves a material emission weight and a
 * light's intensity in opposite directions every frame. Only the emission value reaching either
 * end of its range flips the direction.
 */
using UnityEngine;

public class AlarmLogic : MonoBehaviour
{
    private bool m_isActive;

    [SerializeField]
    private GameObject m_inactiveAlarmObject;
    [SerializeField]
    private GameObject m_activeAlarmObject;

    [SerializeField]
    private MeshRenderer m_alarmMeshRenderer;

    /// <summary>
    /// Emission starts at the top of its 0 to 0.75 range, so the first active frames move it
    /// downward while the light rises.
    /// </summary>
    private  float m_alarmValue = MAX_VALUE;
    private const float MIN_VALUE = 0f;
    private const float MAX_VALUE = 0.75f;
    private const float ALARM_VALUE_STEP = 0.04f;

    [SerializeField] 
    private Light m_alarmLight;
    private float m_alarmLightValue = MIN_LIGHT_VALUE;
    private const float MIN_LIGHT_VALUE = 20;
    private const float MAX_LIGHT_VALUE = 24;
    private const float LIGHT_VALUE_STEP = 16f;

    private bool m_isLightingUp = true;

    private void Update()
    {
        if (m_isActive)
        {
            //on
            if (m_isLightingUp)
            {
                // The emission value steps a fixed 0.04 per frame, not scaled by time. From 0.75,
                // 18 steps leave 0.03, and the 19th goes negative, is clamped to 0 and flips the
                // phase.
                m_alarmValue -= ALARM_VALUE_STEP;
                if (m_alarmValue <= MIN_VALUE)
                {
                    m_alarmValue = MIN_VALUE;
                    m_isLightingUp = false;
                }
                
                // The light rises 16 per second and is capped at 24, so from 20 it tops out after
                // 0.25 s. It then holds there until the emission bound flips the phase.
                m_alarmLightValue += Time.deltaTime * LIGHT_VALUE_STEP;
                m_alarmLightValue = Mathf.Min(m_alarmLightValue, MAX_LIGHT_VALUE);
            }
            //off
            else
            {
                m_alarmValue += ALARM_VALUE_STEP;
                if (m_alarmValue >= MAX_VALUE)
                {
                    m_alarmValue = MAX_VALUE;
                    m_isLightingUp = true;
                }
                
                m_alarmLightValue -= Time.deltaTime * LIGHT_VALUE_STEP;
                m_alarmLightValue = Mathf.Max(m_alarmLightValue, MIN_LIGHT_VALUE);
            }
            
            //update material and light
            m_alarmMeshRenderer.material.SetFloat("_EmissiveExposureWeight", m_alarmValue);
            m_alarmLight.intensity = m_alarmLightValue;
        }
    }

    public void ActivateAlarm()
    {
        m_isActive = true;
        m_inactiveAlarmObject.SetActive(false);
        m_activeAlarmObject.SetActive(true);
    }
    
    public void DeactivateAlarm()
    {
        m_isActive = false;
        m_inactiveAlarmObject.SetActive(true);
        m_activeAlarmObject.SetActive(false);
        // Only the displayed intensity is zeroed. The stored light value and phase are kept, so
        // reactivation resumes somewhere between 20 and 24.
        m_alarmLight.intensity = 0;
    }
}
