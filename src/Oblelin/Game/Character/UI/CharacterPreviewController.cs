/*
 * Drives a character preview: a model on a rotating root, rendered by its own camera into a
 * texture that callers can set. Callers register through SetActive, which counts users so the
 * preview and its camera stay on until the last user leaves. UI states are announced through the
 * linked UIEventDispatcher. SetCharacterAnimation chooses which of two CustomizationLogic models
 * is current, and both SetCharacter overloads change whichever model is current at that time.
 * Rotation is a stored angle that Update applies to the root every frame; Rotate, SetRotation or a
 * DOTween reset to zero change it.
 */
using System.Collections.Generic;
using UnityEngine;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Cinemachine;
using DG.Tweening;
using Unity.Entities;
using Oblelin.Game.UI;
using System;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Character.UI
{
    [RequireComponent(typeof(UIEventDispatcher))]
    public class CharacterPreviewController :
        MonoSingleton<CharacterPreviewController>,
        IUICustomEventProvider
    {
        /// <summary>
        /// Values are distinct powers of two, so one State can combine several and SetState tests
        /// each with HasFlag; IsPreviewActive is dispatched only by SetActive.
        /// </summary>
        public enum State
        {
            None = 0,
            IsPreviewActive = 524288,
            IsPlayer = 1048576,
            Overview = 2097152,
            Loadout = 4194304,
            Skill = 8388608,
            Customization = 16777216
        }

        /// <summary>
        /// Exposes State as the event type this provider adds to its dispatcher.
        /// </summary>
        public Type AdditionalEvents => typeof(State);
        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;
        public float Rotation => m_rotation;
        public CameraPreviewPortraitTaker PortraitTaker => m_portraitTaker;
        public CustomizationLogic TargetCharacter => m_currentCharacter;
        /// <summary>
        /// Compares references: true while the animated model is the one SetCharacter writes to.
        /// </summary>
        public bool IsAnimatedCharacter => m_currentCharacter == m_animatedCharacter;

        [SerializeField] private UIEventDispatcher m_dispatcher = null;
        [SerializeField] private Camera m_camera = null;
        [SerializeField] private CinemachineBrain m_cameraBrain = null;
        [SerializeField] private Transform m_characterRoot = null;
        [SerializeField] private CameraPreviewPortraitTaker m_portraitTaker = null;
        [SerializeField] private CustomizationLogic m_animatedCharacter = null;
        [SerializeField] private CustomizationLogic m_nonAnimatedCharacter = null;
        [SerializeField] private CinemachineVirtualCamera m_faceCamera = null;
        [SerializeField] private CinemachineVirtualCamera m_characterCamera = null;
        [SerializeField] private float m_resetTweenDuration = 0;
        [SerializeField] private Ease m_resetTweenEase = Ease.Unset;
        /// <summary>
        /// Yaw in degrees around the root's Y axis; Rotate wraps it into the range -180 to just
        /// under 180.
        /// </summary>
        [SerializeField] private float m_rotation = 0;

        /// <summary>
        /// Running reset tween, if any; Rotate kills it so a drag takes over from a reset in
        /// progress.
        /// </summary>
        private Tween m_resetTween = null;
        /// <summary>
        /// Objects holding the preview active; as a HashSet, a user that activates twice still
        /// counts once.
        /// </summary>
        private HashSet<object> m_currentUsers = new HashSet<object>();
        /// <summary>
        /// Users that also asked for the camera; the camera object stays active while this set is
        /// non-empty.
        /// </summary>
        private HashSet<object> m_cameraUsers = new HashSet<object>();
        private CustomizationLogic m_currentCharacter = null;
        private Animator m_animator = null;

        protected override void OnAwake()
        {
            base.OnAwake();
            if (m_dispatcher == null)
            {
                m_dispatcher = GetComponent<UIEventDispatcher>();
            }

            // Animator of the animated model, cached for OnEnable and SetActive, which pause it
            // with speed 0 and resume it with speed 1.
            m_animator = m_animatedCharacter.GetComponent<Animator>();
            
        }

        private void OnEnable()
        {
            // Each enable starts with the camera off, the animated model current and its animation
            // frozen until a user calls SetActive.
            m_camera.gameObject.SetActive(false);
            SetCharacterAnimation(true);
            m_animator.speed = 0f;
        }

        public void SetActive(object user, bool active, bool useCamera = true)
        {
            if (active)
            {
                // Dispatched on every activation, even when other users already hold the preview.
                m_dispatcher.Dispatch(State.IsPreviewActive, true, true);
                m_currentUsers.Add(user);
                m_animator.speed = 1f;
                if (useCamera)
                {
                    m_cameraUsers.Add(user);
                    m_camera.gameObject.SetActive(true);
                }
            }
            else
            {
                // Removing an unregistered user has no effect, and the preview turns off only when
                // no user remains. Example: A joins with the camera and B without it; when B
                // leaves, the preview and camera stay on for A.
                m_currentUsers.Remove(user);
                if (m_currentUsers.Count == 0)
                {
                    m_dispatcher.Dispatch(State.IsPreviewActive, false, true);
                    m_animator.speed = 0f;
                }
                // Camera bookkeeping follows this call's useCamera, so a user must leave with the
                // same flag it joined with or it stays in m_cameraUsers.
                if (useCamera)
                {
                    m_cameraUsers.Remove(user);
                    if (m_cameraUsers.Count == 0)
                    {
                        m_camera.gameObject.SetActive(false);
                    }
                }
            }
        }

        public void SetState(State state, bool instant = false)
        {
            // All five flags are dispatched on every call, so any flag missing from state is sent
            // as false.
            m_dispatcher.Dispatch(State.IsPlayer, state.HasFlag(State.IsPlayer), instant);
            m_dispatcher.Dispatch(State.Loadout, state.HasFlag(State.Loadout), instant);
            m_dispatcher.Dispatch(State.Overview, state.HasFlag(State.Overview), instant);
            m_dispatcher.Dispatch(State.Skill, state.HasFlag(State.Skill), instant);
            m_dispatcher.Dispatch(State.Customization, state.HasFlag(State.Customization), instant);
        }

        public void EnableFaceCamera(bool enabled)
        {
            m_faceCamera.enabled = enabled;
        }

        public void SetCharacterAnimation(bool animated)
        {
            if (animated)
            {
                // The chosen model also receives every later SetCharacter call.
                m_currentCharacter = m_animatedCharacter;
            }
            else
            {
                m_currentCharacter = m_nonAnimatedCharacter;
            }
            // Only the chosen model's GameObject stays active.
            m_nonAnimatedCharacter.gameObject.SetActive(!animated);
            m_animatedCharacter.gameObject.SetActive(animated);

        }

        public void SetCharacter(Entity entity, bool forceRefreshRenderer = false)
        {
            // An entity missing either component is logged and skipped, and the current model is
            // left unchanged.
            if (!ECS.HasObject<CustomizationComponent>(entity) || !ECS.Has<GenderComponent>(entity))
            {
                Debug.LogError($"{nameof(CharacterPreviewController)}: Trying to set character {entity} which doesnt have component {nameof(CustomizationComponent)} or {nameof(GenderComponent)}");
                return;
            }
            // The whole customization is cleared and rebuilt from the entity, and the renderers
            // are refreshed on every call.
            m_currentCharacter.ClearAll();
            m_currentCharacter.SetEntityCustomization(entity);
            m_currentCharacter.Apply();
            m_currentCharacter.EnableCustomizationKeywords();
            m_currentCharacter.ForceRefreshRenderers();
        }

        public void SetCharacter(CharacterCustomizationPreset preset, bool forceRefreshRenderer = false)
        {
            // Only overrides are cleared; the preset's gender, hair and head defaults and their
            // color schemes are then layered on before Apply.
            m_currentCharacter.ClearOverrides();

            m_currentCharacter.SetGender(preset.Gender);

            m_currentCharacter.SetDefaultOverride(preset.Gender, preset.Hair);
            m_currentCharacter.SetDefaultOverride(preset.Gender, preset.Head);

            m_currentCharacter.SetColorSchemeOverride(CustomizationPartType.HAIR, preset.HairColor.ColorScheme);
            m_currentCharacter.SetColorSchemeOverride(CustomizationPartType.HEAD, preset.HeadColor.ColorScheme);

            m_currentCharacter.Apply();
            m_currentCharacter.UpdateMaterial(CustomizationPartType.HAIR, CustomizationLogic.CustomizationOn);
            m_currentCharacter.UpdateMaterial(CustomizationPartType.HEAD, CustomizationLogic.CustomizationOn);

            // For presets, renderers are refreshed only on request.
            if (forceRefreshRenderer)
            {
                m_currentCharacter.ForceRefreshRenderers();
            }
        }

        public void SetTargetTexture(RenderTexture texture)
        {
            // Sends the preview camera's output into the given texture.
            m_camera.targetTexture = texture;
        }

        public void Rotate(float angle)
        {
            // A manual turn cancels a running reset so the two do not both write m_rotation.
            if (m_resetTween != null)
            {
                m_resetTween.Kill();
                m_resetTween = null;
            }
            m_rotation += angle;
            // The C# remainder keeps the dividend's sign, so angles below -180 are first raised by
            // 360 to keep the sum non-negative. Example: 170 + 20 = 190 gives (370 % 360) - 180 =
            // -170; -170 - 20 = -190 becomes 170, then (350 % 360) - 180 = 170.
            if (m_rotation < -180)
            {
                m_rotation += 360;
            }
            m_rotation = ((m_rotation + 180) % 360) - 180;
        }

        public void SetRotation(float angle)
        {
            // The angle is used as given, without wrapping. Calling Update directly turns the root
            // now rather than on the next frame.
            m_rotation = angle;
            Update();
        }

        public void ResetRotation()
        {
            // Tweens the stored angle to 0 over m_resetTweenDuration; Update applies each value in
            // between.
            m_resetTween = DOTween.To(() => m_rotation, v => m_rotation = v, 0, m_resetTweenDuration)
                .SetEase(m_resetTweenEase);
        }

        private void Update()
        {
            // Applied every frame, so Rotate, SetRotation and the reset tween only need to change
            // m_rotation.
            m_characterRoot.transform.localRotation = Quaternion.Euler(0, m_rotation, 0);
        }
    }
}
