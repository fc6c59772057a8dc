using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// The turbine follows IsOperational. The door light runs only while operational and at night. Both
/// directors must be assigned, or nothing updates.
/// </summary>
public class BuildingOperationExample : MonoBehaviour
{
    #region Variables

    [Header("Main")]
    [SerializeField]
    private bool m_isNight = false;
    [SerializeField]
    private bool m_isOperational = false;

    [Space(5)]
    [Header("Timeline Director")]
    [SerializeField]
    private PlayableDirector m_turbinePlayable;
    [SerializeField]
    private PlayableDirector m_doorPlayable;

    private bool m_isNightPrev = false;
    private bool m_isOperationalPrev = false;

    private double m_turbineStartTime = 0;
    private double m_doorLightStartTime = 0;

    private float m_turbineCountDown = 0f;
    private float m_doorLightCountDown = 0f;

    private bool m_turbineLoopMode = false;
    private bool m_doorLightLoopMode = false;

    private bool m_isTurbineActive = false;
    private bool m_isDoorLightActive = false;

    #endregion Variables

    #region Getters and Setters

    /// <summary>
    /// Scriptable Event will check this value to switch the machine off or on
    /// </summary>
    public bool IsOperational
    {
        get { return m_isOperational; }
        set { m_isOperational = value; }    
    }

    /// <summary>
    /// Scriptable Event will check this value to switch the building into the night mode or into the day mode
    /// </summary>
    public bool IsNight
    {
        get { return m_isNight; }
        set { m_isNight = value; }
    }

    #endregion Getters and Setters

    #region Details Setup

    /// <summary>
    /// Start times and waits are fixed seconds that must match the turbine timeline: intro from 0
    /// for 2 s, loop from 2 every 1 s, outro from 3 for 2 s.
    /// </summary>
    private void SetTurbineIntro()
    {
        this.m_turbineStartTime = 0;
        this.m_turbineCountDown = 2f;
        this.m_turbineLoopMode = false;
    }
    private void SetTurbineLoop()
    {
        this.m_turbineStartTime = 2;
        this.m_turbineCountDown = 1f;
        this.m_turbineLoopMode = true;
    }
    private void SetTurbineOutro()
    {
        this.m_turbineStartTime = 3;
        this.m_turbineCountDown = 2f;
        this.m_turbineLoopMode = false;
    }

    /// <summary>
    /// Door light stages: intro from 0, loop from 1, outro from 2, each waited 0.5 s.
    /// </summary>
    private void SetDoorLightIntro()
    {
        this.m_doorLightStartTime = 0;
        this.m_doorLightCountDown = 0.5f;
        this.m_doorLightLoopMode = false;
    }
    private void SetDoorLightLoop()
    {
        this.m_doorLightStartTime = 1;
        this.m_doorLightCountDown = 0.5f;
        this.m_doorLightLoopMode = true;
    }
    private void SetDoorLightOutro()
    {
        this.m_doorLightStartTime = 2;
        this.m_doorLightCountDown = 0.5f;
        this.m_doorLightLoopMode = false;
    }

    #endregion Details Setup

    #region Animations

    /// <summary>
    /// Play selected turbine animation
    /// </summary>
    private IEnumerator PlayTurbineAnimation()
    {
        this.m_turbinePlayable.time = this.m_turbineStartTime;
        // Unlike the shared component, there is no delay stage here, so playback starts at once.
        this.m_turbinePlayable.Play();
        yield return new WaitForSeconds(this.m_turbineCountDown);
    }

    /// <summary>
    /// Play selected door light animation
    /// </summary>
    private IEnumerator PlayDoorAnimation()
    {
        this.m_doorPlayable.time = this.m_doorLightStartTime;
        this.m_doorPlayable.Play();
        yield return new WaitForSeconds(this.m_doorLightCountDown);
    }

    /// <summary>
    /// Update turbine animation state
    /// </summary>
    private IEnumerator UpdateTurbine()
    {
        // This runs up to its first yield inside StartCoroutine, so it sees the previous values
        // before UpdateOperationState overwrites them later in the same frame.
        if (!this.m_isOperational && this.m_isOperational != this.m_isOperationalPrev)
        {
            // Start a state update
            this.m_isTurbineActive = true;

            // Outro animation
            SetTurbineOutro();
            yield return StartCoroutine(PlayTurbineAnimation());

            // End a state update
            this.m_isTurbineActive = false;
        }
        else if (this.m_isOperational && this.m_isOperational != this.m_isOperationalPrev)
        {
            // Start a state update
            this.m_isTurbineActive = true;

            // Intro animation
            SetTurbineIntro();
            yield return StartCoroutine(PlayTurbineAnimation());

            // Loop animation
            if (this.m_isOperational)
                SetTurbineLoop();
            else
            {
                SetTurbineOutro();
                yield return StartCoroutine(PlayTurbineAnimation());
            }
            while (this.m_turbineLoopMode)
            {
                yield return StartCoroutine(PlayTurbineAnimation());
            }

            // End a state update
            this.m_isTurbineActive = false;
        }

    }

    /// <summary>
    /// Update door light animation state
    /// </summary>
    private IEnumerator UpdateDoorLight()
    {
        // && binds tighter than ||. The outro plays when switched off, or when day arrives while
        // operational.
        if (!this.m_isOperational && this.m_isOperational != this.m_isOperationalPrev
            || this.m_isOperational && !m_isNight && m_isNight != m_isNightPrev)
        {
            // Start a state update
            this.m_isDoorLightActive = true;

            // Outro animation
            SetDoorLightOutro();
            yield return StartCoroutine(PlayDoorAnimation());

            // End a state update
            this.m_isDoorLightActive = false;
        }
        else if (this.m_isOperational && this.m_isOperational != this.m_isOperationalPrev && this.m_isNight
            || this.m_isOperational && this.m_isNight && m_isNight != m_isNightPrev)
        {
            // Start a state update
            this.m_isDoorLightActive = true;

            // Intro animation
            SetDoorLightIntro();
            // The intro runs when switched on at night, or when night arrives while operational.
            yield return StartCoroutine(PlayDoorAnimation());

            // Loop animation
            if (this.m_isOperational && this.m_isNight)
                SetDoorLightLoop();
            else
            {
                SetDoorLightOutro();
                yield return StartCoroutine(PlayDoorAnimation());
            }
            while (this.m_doorLightLoopMode)
            {
                yield return StartCoroutine(PlayDoorAnimation());
            }

            // End a state update
            this.m_isDoorLightActive = false;
        }
    }

    #endregion Animations

    #region State Update

    /// <summary>
    /// Break turbine state update circle, if state is changed
    /// </summary>
    private void DetectTurbineStateChange()
    {
        if (this.m_isOperational != this.m_isOperationalPrev)
            this.m_turbineLoopMode = false;
    }

    /// <summary>
    /// Break door light state update circle, if state is changed
    /// </summary>
    private void DetectDoorLightStateChange()
    {
        // Either change ends the loop. A change that arrives mid-sequence is consumed here and
        // does not start a new sequence afterwards.
        if (this.m_isOperational != this.m_isOperationalPrev)
            this.m_doorLightLoopMode = false;
        if (this.m_isNight != this.m_isNightPrev)
            this.m_doorLightLoopMode = false;
    }

    /// <summary>
    /// Scriptable Object Event Functions
    /// </summary>
    private void UpdateOperationState()
    {
        // Return, when nothing to play
        if (this.m_turbinePlayable == null || this.m_doorPlayable == null) return;

        // If turbine is not active, check a state and update animation
        if (!this.m_isTurbineActive)
        {
            // While idle, a new coroutine is started every frame. It exits at once unless it sees
            // an edge.
            StartCoroutine(UpdateTurbine());
        }
        else
            DetectTurbineStateChange();


        // If door light is not active, check a state and update animation
        if (!this.m_isDoorLightActive)
        {
            StartCoroutine(UpdateDoorLight());
        }
        else
            DetectDoorLightStateChange();

        // Update prev states
        if (this.m_isNight != this.m_isNightPrev)
            this.m_isNightPrev = this.m_isNight;
        // The previous values must be updated only after both coroutines have started, or they
        // would never see a change.
        if (this.m_isOperational != this.m_isOperationalPrev)
            this.m_isOperationalPrev = this.m_isOperational;
    }
    private void Update()
    {
        UpdateOperationState();
    }
    #endregion State Update
}
