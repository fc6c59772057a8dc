using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Drives one timeline through an intro stage and then a repeating loop stage while IsOperational
/// is true. With m_UseEvents set, Start and Update do nothing, so another caller must invoke
/// InitializeOperation and UpdateOperationState.
/// </summary>
public class BuildingOperationCommon : MonoBehaviour
{

    #region Variables

    [Header("Main")]
    [SerializeField]
    private BuildingOperationType m_OperationType;
    [SerializeField]
    private bool m_UseEvents = false;
    [SerializeField]
    private bool m_IsOperational = false;
    [SerializeField]
    private PlayableDirector m_Playable;

    /// <summary>
    /// Keeping the last seen value lets changes act as edges rather than levels, so each switch
    /// triggers one reaction.
    /// </summary>
    private bool m_IsOperationalPrev = false;

    [Space(5)]
    [Header("Animation Settings")]
    [SerializeField, Tooltip("X for StartTime, Y for Length")]
    private Vector2 m_Intro = Vector2.zero;
    /// <summary>
    /// Values are timeline seconds. For example, Intro (0,2) and Loop (2,1) play from 0 and wait 2
    /// s, then seek to 2 every 1 s.
    /// </summary>
    [SerializeField, Tooltip("X for StartTime, Y for Length")]
    private Vector2 m_Loop = Vector2.zero;
    [SerializeField, Tooltip("X for Intro stage, Y for Loop stage")]
    private Vector2 m_Delays = Vector2.zero;

    private double m_StartTime = 0;
    private float m_CountDown = 0f;
    private float m_DelayTime = 0f;
    private bool m_LoopMode = false;
    private bool m_IsActive = false;

    #endregion Variables

    #region Getters and Setters

    /// <summary>
    /// Scriptable Event will check this value to switch the machine off or on
    /// </summary>
    public bool IsOperational
    {
        get { return m_IsOperational; }
        set { m_IsOperational = value; }    
    }

    public BuildingOperationType GetOperationType { get => m_OperationType; set => m_OperationType = value; }

    #endregion Getters and Setters

    #region Initial Settings

    private void SetIntro()
    {
        this.m_StartTime = this.m_Intro.x;
        this.m_CountDown = this.m_Intro.y;
        this.m_DelayTime = this.m_Delays.x;
        this.m_LoopMode = false;
    }
    private void SetLoop()
    {
        this.m_StartTime = this.m_Loop.x;
        this.m_CountDown = this.m_Loop.y;
        this.m_DelayTime = this.m_Delays.y;
        this.m_LoopMode = true;
    }

    #endregion Initial Settings

    #region Animations

    /// <summary>
    /// Play selected animation
    /// </summary>
    private IEnumerator PlayAnimation()
    {
        // Seeking and pausing first makes the director hold the stage's start frame during the
        // delay.
        this.m_Playable.time = this.m_StartTime;
        this.m_Playable.Pause();

        // Delay animation start for some amount of time
        yield return new WaitForSeconds(this.m_DelayTime);

        this.m_Playable.Play();
        // The director keeps playing after this wait. The wait only sets when the next stage
        // seeks.
        yield return new WaitForSeconds(this.m_CountDown);
    }

    /// <summary>
    /// Set current animation frame
    /// </summary>
    private IEnumerator SetFrame(double time)
    {
        this.m_Playable.time = time;
        this.m_Playable.Play();
        // Playing for one frame makes the timeline evaluate at the given time before it pauses, so
        // that pose is applied.
        yield return new WaitForEndOfFrame();
        this.m_Playable.Pause();
    }

    /// <summary>
    /// Update machine state by animations
    /// </summary>
    private IEnumerator UpdateBuildingStates()
    {
        // Start a state update
        this.m_IsActive = true;

        SetIntro();
        yield return PlayAnimation();
        // The loop below is skipped if the machine is off when the intro ends, and otherwise ends
        // when m_LoopMode is cleared by UpdateOperationState or ResetOperation. The running
        // segment still finishes first, so stopping can lag by up to Delays.y plus Loop.y seconds.
        SetLoop();
        this.m_LoopMode = this.m_IsOperational;

        // Play animation on looping
        while (this.m_LoopMode)
        {
            yield return PlayAnimation();
        }

        // End a state update
        this.m_IsOperationalPrev = false;
        this.m_IsActive = false;
    }

    #endregion Animations

    #region Interaction Functions

    public void InitializeOperation()
    {
        StartCoroutine(SetFrame(0));
    }

    public void ResetOperation()
    {
        // A running loop ends after its current segment. The previous state is brought in line on
        // the next UpdateOperationState.
        this.m_LoopMode = false;
        this.m_IsOperational = false;
        StartCoroutine(SetFrame(0));
    }

    /// <summary>
    /// Update machine animation states
    /// </summary>
    public void UpdateOperationState()
    {
        // Return, when nothing to play
        if (this.m_Playable == null) return;

        // If machine is not active, check a state and update animations
        if (!this.m_IsActive)
        {
            // Only a false-to-true change starts the sequence. Switching off while idle does
            // nothing.
            if (this.m_IsOperational && this.m_IsOperational != this.m_IsOperationalPrev)
                StartCoroutine(UpdateBuildingStates());
        }
        else
        {
            // Check states, if state is changed, then breaks cycle
            if (this.m_IsOperational != this.m_IsOperationalPrev)
                this.m_LoopMode = false;
        }

        // Update prev states
        if (this.m_IsOperational != this.m_IsOperationalPrev)
            this.m_IsOperationalPrev = this.m_IsOperational;
    }

    private void Start()
    {
        // Return, if true
        if (m_UseEvents) return;
        InitializeOperation();
    }

    private void Update()
    {
        // Return, if true
        if (m_UseEvents) return;
        UpdateOperationState();
    }
    #endregion Interaction Functions
}
