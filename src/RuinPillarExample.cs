using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Same pattern as the turbine: intro from 0, loop from 2, outro from 4, each waited 2 s on the
/// assigned timeline.
/// </summary>
public class RuinPillarExample : MonoBehaviour
{
    #region Variables

    [Header("Main")]
    [SerializeField]
    private bool m_isOperational = false;

    [Space(5)]
    [Header("Timeline Director")]
    [SerializeField]
    private PlayableDirector m_pillarPlayable;

    private bool m_isOperationalPrev = false;

    private double m_pillarStartTime = 0;

    private float m_pillarCountDown = 0f;

    private bool m_pillarLoopMode = false;

    private bool m_isPillarActive = false;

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
    #endregion Getters and Setters

    #region Details Setup

    private void SetPillarIntro()
    {
        this.m_pillarStartTime = 0;
        this.m_pillarCountDown = 2f;
        this.m_pillarLoopMode = false;
    }
    private void SetPillarLoop()
    {
        this.m_pillarStartTime = 2;
        this.m_pillarCountDown = 2f;
        this.m_pillarLoopMode = this.m_isOperational;
    }
    private void SetPillarOutro()
    {
        this.m_pillarStartTime = 4;
        this.m_pillarCountDown = 2f;
        this.m_pillarLoopMode = false;
    }
    #endregion Details Setup

    #region Animations

    /// <summary>
    /// Play selected pillar animation
    /// </summary>
    private IEnumerator PlayPillarAnimation()
    {
        this.m_pillarPlayable.time = this.m_pillarStartTime;
        this.m_pillarPlayable.Play();
        yield return new WaitForSeconds(this.m_pillarCountDown);
    }

    /// <summary>
    /// Update pillar animation state
    /// </summary>
    private IEnumerator UpdatePillar()
    {
        // This is evaluated synchronously inside StartCoroutine, before UpdateOperationState
        // stores the new previous value.
        if (!this.m_isOperational && this.m_isOperational != this.m_isOperationalPrev)
        {
            // Start a state update
            this.m_isPillarActive = true;

            // Outro animation
            SetPillarOutro();
            yield return StartCoroutine(PlayPillarAnimation());

            // End a state update
            this.m_isPillarActive = false;
        }
        else if (this.m_isOperational && this.m_isOperational != this.m_isOperationalPrev)
        {
            // Start a state update
            this.m_isPillarActive = true;

            // Intro animation
            SetPillarIntro();
            yield return StartCoroutine(PlayPillarAnimation());

            // Loop animation
            SetPillarLoop();
            // The loop is skipped if the pillar was switched off during the intro, and ends when
            // DetectPillarStateChange clears m_pillarLoopMode. The current 2 s segment still
            // completes.
            while (this.m_pillarLoopMode)
            {
                yield return StartCoroutine(PlayPillarAnimation());
            }

            // End a state update
            this.m_isPillarActive = false;
        }

    }
    #endregion Animations

    #region State Update

    /// <summary>
    /// Break pillar state update circle, if state is changed
    /// </summary>
    private void DetectPillarStateChange()
    {
        // Changes during a running sequence only end the loop. Because the previous value is kept
        // until the sequence ends, they are replayed afterwards.
        if (this.m_isOperational != this.m_isOperationalPrev)
            this.m_pillarLoopMode = false;
    }

    /// <summary>
    /// Scriptable Object Event Functions
    /// </summary>
    private void UpdateOperationState()
    {
        // Return, when nothing to play
        if (this.m_pillarPlayable == null) return;

        // If pillar is not active, check a state and update animation
        if (!this.m_isPillarActive)
        {
            // While idle, this starts a coroutine every frame. It returns at once when no change
            // happened.
            StartCoroutine(UpdatePillar());

            // Update prev states
            if (this.m_isOperational != this.m_isOperationalPrev)
                this.m_isOperationalPrev = this.m_isOperational;
        }
        else
            DetectPillarStateChange();
    }
    private void Update()
    {
        UpdateOperationState();
    }
    #endregion State Update
}
