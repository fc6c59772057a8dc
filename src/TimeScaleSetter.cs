/*
 * Applies the inspector time scale, from 0 to 2, globally every frame.
 */
using UnityEngine;

public class TimeScaleSetter : MonoBehaviour
{
    [Range(0.0f, 2.0f)]
    [SerializeField] private float _timeScale = 1;

    void Update()
    {
        Time.timeScale = _timeScale;
    }
}
