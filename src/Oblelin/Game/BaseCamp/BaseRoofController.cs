/*
 * Fades a building's roof by tweening the _RoofFade shader float on all materials of the roof
 * renderers, toward 1 on entry and back to 0 on exit, and switches related objects along with it.
 * Subclasses detect the player, set IsPlayerInside, and call ToggleRoof and the Invoke methods.
 * This class also reacts to game-state changes while the player is inside. Only one tween is kept,
 * and a new toggle cuts the running one short.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Building;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.BaseCamp
{
    public abstract class BaseRoofController : MonoBehaviour
    {
        [SerializeField] private BuildingController m_buildingController;
        [SerializeField] private Renderer[] m_roofRenderers;
        [SerializeField] private float m_duration = 1;
        [SerializeField] private Ease m_easing;
        /// <summary>
        /// These objects are turned off only when a fade-out finishes and turned back on when a
        /// fade-in starts, so they stay visible while the roof is still fading.
        /// </summary>
        [SerializeField] private GameObject[] m_disableAfterFade;
        /// <summary>
        /// These are switched in the same call as the toggle: inactive while the player is inside,
        /// active otherwise.
        /// </summary>
        [SerializeField] private GameObject[] m_disableInstant;
        
        private static readonly int SHADER_ROOF_FADE = Shader.PropertyToID("_RoofFade");
        /// <summary>
        /// Subclasses set this before they call ToggleRoof; the game-state handler and OnDisable
        /// act only while it is true.
        /// </summary>
        protected bool IsPlayerInside { get; set; }
        private Tweener m_tween;
        
        protected virtual void OnEnable()
        {
            EventBus.AddListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
        }

        protected virtual void OnDisable()
        {
            EventBus.RemoveListener<GameStateChangeData>(GameStateEvents.StateChange, OnGameStateChanged);
            if(IsPlayerInside)
            {
                MonoSingleton<RooflessCameraManager>.Instance.OnPlayerExit();
            }
        }
            
        protected void ToggleRoof(bool isEnter)
        {
            ToggleHideObjects(isEnter);
            
            float duration = m_duration;
            // Reversing mid-fade reuses the time already run as the new duration: with m_duration
            // 1 and an exit 0.4 s into a fade-out, the fade-in lasts 0.4 s. Kill(false) skips
            // OnComplete, so the interrupted fade-out never disables m_disableAfterFade.
            if (m_tween != null && m_tween.IsActive())
            {
                duration = m_tween.Elapsed();
                m_tween.Kill(false);
            }
            
            m_tween = isEnter ? CreateFadeOutTween(duration) : CreateFadeInTween(duration);
            m_tween.Play();
        }

        private void OnGameStateChanged(GameStateChangeData data)
        {
            if (!IsPlayerInside)
            {
                return;
            }
            
            // Entering BasePlanning treats the player as having left although they are still
            // inside, and returning to Normal treats them as entering again; other states change
            // nothing.
            if (data.AfterState == GameState.BasePlanning)
            {
                ToggleRoof(false);
            }
            else if (data.AfterState == GameState.Normal)
            {
                ToggleRoof(true);
            }
        }
        
        private Tweener CreateFadeOutTween(float duration) => DOTween
            .To(ValueGetter, ValueSetter, 1f, duration)
            .SetEase(m_easing)
            .OnComplete(OnFadeOutComplete)
            .SetAutoKill();
        
        private Tweener CreateFadeInTween(float duration) => DOTween
            .To(ValueGetter, ValueSetter, 0f, duration)
            .SetEase(m_easing)
            .OnPlay(OnFadeInStart)
            .SetAutoKill();
        
        /// <summary>
        /// The tween starts from the value on the first renderer's material, so m_roofRenderers
        /// must not be empty; ValueSetter writes one value to every material, so they stay in step.
        /// </summary>
        private float ValueGetter() => m_roofRenderers[0].material.GetFloat(SHADER_ROOF_FADE);
        private void ValueSetter(float value)
        {
            foreach (var roofRenderer in m_roofRenderers)
            {
                foreach (var material in roofRenderer.materials)
                {
                    material.SetFloat(SHADER_ROOF_FADE, value);
                }
            }
        }
        
        private void OnFadeInStart()
        {
            foreach (var gameObject in m_disableAfterFade)
            {
                gameObject.SetActive(true);
            }
        }
        
        private void OnFadeOutComplete()
        {
            foreach (var gameObject in m_disableAfterFade)
            {
                gameObject.SetActive(false);
            }
        }

        private void ToggleHideObjects(bool isEnter)
        {
            foreach (var disableInstant in m_disableInstant)
            {
                disableInstant.SetActive(!isEnter);
            }
            
            // Without an active state switcher, only the instant objects change.
            if (!m_buildingController.HasActiveStateSwitcher)
            {
                return;
            }
            
            if (isEnter)
            {
                m_buildingController.ActiveStateSwitcher.HideActiveState();
            }
            else
            {
                m_buildingController.ActiveStateSwitcher.ShowActiveState();
            }
        }
        
        protected void InvokeOnPlayerEnter()
        {
            EventBus.Dispatch(BuildingEvents.ON_PLAYER_ENTER_BUILDING, m_buildingController);
        }

        protected void InvokeOnPlayerExit()
        {
            EventBus.Dispatch(BuildingEvents.ON_PLAYER_EXIT_BUILDING, m_buildingController);
        }
    }
}
