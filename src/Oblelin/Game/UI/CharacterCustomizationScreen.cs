/*
 * Drives the new-character screen: it renders a preview character into a texture and lets the
 * player pick gender, face, skin colour, hair and hair colour through rolling selectors or preset
 * buttons. Every selector callback writes its choice to the preview character through
 * CustomizationLogic, calls Apply, and mirrors the choice into m_selection, which is the only
 * record read when the player entity is built. Confirming runs CreateCharacter once per enable. It
 * builds the entity, takes the portrait, copies m_selection onto the entity, and starts an async
 * sequence that plays a cinematic, loads the start zone and saves.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;
using Oblelin.Game.Character.UI;
using DG.Tweening;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Engine.Events;
using Oblelin.Engine.ZoneManagement;
using System.Threading.Tasks;
using Oblelin.Engine.Database;
using Oblelin.Game.Story;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.Item;
using Oblelin.Game.Equipment;
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.UI
{
    public class CharacterCustomizationScreen : UIScreen, IUICustomEventProvider
    {
        /// <summary>
        /// Custom UI event bits offered to the dispatcher through AdditionalEvents. ChangeElement
        /// marks a single non-instant change and ChangeAll marks a whole preset being applied.
        /// </summary>
        [System.Flags]
        enum ElementChangeTriggers
        {
            ChangeElement = 1 << 20,
            ChangeAll = 1 << 21,
        }

        [SerializeField] private float m_blendInCharacterDuration = 0.1f;
        [SerializeField] private RenderTexture m_previewTexture;
        [SerializeField] private RawImage m_characterRender;
        [SerializeField] private CharacterCustomizationConfig m_config;
        [Space]
        [SerializeField] private RollingSelector m_genderSelector;
        [SerializeField] private RollingSelector m_face;
        [SerializeField] private RollingSelector m_skinColor;
        [SerializeField] private RollingSelector m_hair;
        [SerializeField] private RollingSelector m_hairColor;
        [Space]
        [SerializeField] private CharacterCustomizationPresetItemUI m_presetPrefab;
        [SerializeField] private ListView m_presetList;
        [Space]
        [SerializeField] private TMP_InputField m_nameField;
        
        [Space] [SerializeField] private OblelinButton m_confirmButton;
        [SerializeField] private OblelinButton m_backButton;

        [Space] [SerializeField] private CharacterSlotUI m_animatedSlot;
        [SerializeField] private UIWidget m_editWidget;
        [SerializeField] private bool m_useAnimatedCharacterForPortrait;
        
        System.Type IUICustomEventProvider.AdditionalEvents => typeof(ElementChangeTriggers);
        /// <summary>
        /// False while the creation sequence runs, which makes OnCancel ignore the back button;
        /// reset to true on each enable.
        /// </summary>
        private bool m_canCancel = true;

        private CustomizationLogic m_target;
        private List<CharacterCustomizationPresetItemUI> m_presets;
        /// <summary>
        /// Mirror of the current choices, filled by the selector callbacks and read by
        /// ApplyCustomizationToPlayerEntity; replaced with a new instance on each enable.
        /// </summary>
        private CharacterCustomizationPreset m_selection;
        private string m_playerName;

        /// <summary>
        /// Set on the first confirm so further clicks on the confirm button do nothing until the
        /// screen is enabled again.
        /// </summary>
        private bool m_created;

        private void OnEnable()
        {
            m_canCancel = true;
            m_created = false;

            m_animatedSlot.HideInstant();
            m_editWidget.ShowInstant();
            m_selection = new CharacterCustomizationPreset();
            
            // A render texture is made only when none is assigned. It matches the current screen
            // size (for example 1920 by 1080) with a 32-bit depth buffer, and it is released in
            // OnMonoDestroy.
            if (m_previewTexture == null)
            {
                int width = Screen.width;
                int height = Screen.height;
                m_previewTexture = RenderTexture.GetTemporary(width, height, 32);
                m_previewTexture.useMipMap = true;
            }

            // The preview image starts fully transparent and is faded in by
            // AfterLoadingPreviewScene once the character is set up.
            m_characterRender.color = new Color(1f, 1f, 1f, 0f);
            m_characterRender.texture = m_previewTexture;
            m_nameField.text = "";
            // The name starts as the configured default, so confirm can be enabled before the
            // player types anything.
            m_playerName = (string)GameConfiguration.Instance.DefaultPlayerName;
            
            m_confirmButton.Interactable = false;
            // Listeners are added on every enable and removed in OnDisable, so each button holds
            // one copy at a time.
            m_confirmButton.OnClick.AddListener(CreateCharacter);
            m_backButton.OnClick.AddListener(OnCancel);

            CharacterPreviewController.Instance.SetActive(this, true, true);
            
            AfterLoadingPreviewScene();
        }

        private void AfterLoadingPreviewScene()
        {
            // The preset list fills over the next frames, after the rest of this method has run.
            StartCoroutine(InitializePresets());
            CharacterPreviewController.Instance.SetTargetTexture(m_previewTexture);
            CharacterPreviewController.Instance.SetRotation(0f);
            CharacterPreviewController.Instance.EnableFaceCamera(true);
            CharacterPreviewController.Instance.SetState(CharacterPreviewController.State.Customization);

            // The preview controller owns the target character, and all selector callbacks modify
            // it through this reference.
            m_target = CharacterPreviewController.Instance.TargetCharacter;

            // Reset default state
            CharacterCustomizationUtils.ClearAll(m_target);

            // Only two genders are offered, and the label falls back to "Male" for anything that
            // is not Female.
            m_genderSelector.Setup(
                new[] { Gender.Female, Gender.Male },
                OnGenderSelect,
                gender => gender == Gender.Female ? "Female" : "Male", true
            );

            // Face and hair lists are built for the gender the target holds after ClearAll, and
            // they are rebuilt whenever OnGenderSelect runs.
            SetupSelectors(m_target.GetGender());
            m_skinColor.Setup(m_config.HeadColors, OnSkinColorChanged, null, true);
            m_hairColor.Setup(m_config.HairColors, OnHairColorChanged, null, true);

            m_nameField.text = (string)GameConfiguration.Instance.DefaultPlayerName;
            m_confirmButton.Interactable = !string.IsNullOrEmpty(m_playerName);
            // Sets every selector to a random configured preset before the preview is shown.
            SetPreset(m_config.GetRandomPreset());
            
            // Fades the preview image from alpha 0 to 1 over m_blendInCharacterDuration, which is
            // 0.1 seconds unless changed in the inspector.
            m_characterRender.DOFade(1f, m_blendInCharacterDuration);
        }

        private IEnumerator InitializePresets()
        {
            yield return null;

            yield return null;
            //Another yield return for presetList VerticalLayout to resize first.
            //If not, the presetItems will be badly setup.

            m_presetList.Clear();

            // Items from an earlier enable were cleared just above; each new item calls SetPreset
            // with its own preset when clicked.
            foreach (var preset in m_config.Presets)
            {
                var element = m_presetList.Add(m_presetPrefab);
                element.Setup(preset);
                element.SetOnClick(SetPreset);
            }
        }

        /// <summary>
        /// Rebuilds the face and hair selectors from the parts the config holds for the given
        /// gender.
        /// </summary>
        private void SetupSelectors(Gender gender)
        {
            var elements = m_config.GetElementsForGender(gender);
            m_face.Setup(elements.Heads, OnElementChanged, null, true);
            m_hair.Setup(elements.Hairs, OnElementChanged, null, true);
        }

        /// <summary>
        /// Clears the highlight on every preset button. Each manual selector change calls this,
        /// since the combination may no longer match a preset.
        /// </summary>
        private void ResetPresetsButtonState()
        {
            foreach (CharacterCustomizationPresetItemUI presetUI in m_presetList.AllInstancesOfType<CharacterCustomizationPresetItemUI>())
            {
                presetUI.ResetSelection();
            }
        }
        
        /// <summary>
        /// Hands the preview controller back and unhooks the listeners added in OnEnable.
        /// </summary>
        private void OnDisable()
        {
            CharacterPreviewController.Instance.SetActive(this, false);
            m_confirmButton.OnClick.RemoveListener(CreateCharacter);
            m_backButton.OnClick.RemoveListener(OnCancel);
        }

        protected override void OnMonoDestroy()
        {
            base.OnMonoDestroy();
            // Returns the preview texture to Unity's temporary pool and clears the field.
            RenderTexture.ReleaseTemporary(m_previewTexture);
            m_previewTexture = null;
        }

        private void OnGenderSelect(Gender gender, bool instant)
        {
            // The gender is set before the lists are rebuilt. Their setup may fire OnElementChanged,
            // which keys the new parts to the gender stored on m_target.
            m_target.SetGender(gender);
            SetupSelectors(gender);
            // Apply runs after SetupSelectors so the preview shows the rebuilt parts.
            // m_selection.Gender is written afterwards, and that value is what the player entity
            // receives.
            Apply(instant);
            m_selection.Gender = gender;
            ResetPresetsButtonState();
        }

        private void OnHairColorChanged(CharacterCustomizationConfig.CustomizationColor item, bool instant)
        {
            // Hair colour is kept twice: the scheme override drives the preview, while m_selection
            // keeps the wrapper object later written to the player entity.
            m_target.SetColorSchemeOverride(CustomizationPartType.HAIR, item.ColorScheme.ColorScheme);
            Apply(instant);
            m_selection.HairColor = item.ColorScheme;
            ResetPresetsButtonState();
        }

        private void OnSkinColorChanged(CharacterCustomizationConfig.CustomizationColor item, bool instant)
        {
            m_target.SetColorSchemeOverride(CustomizationPartType.HEAD, item.ColorScheme.ColorScheme);
            Apply(instant);
            m_selection.HeadColor = item.ColorScheme;
            ResetPresetsButtonState();
        }

        private void OnElementChanged(CharacterCustomizationConfig.CustomizationItem item, bool instant)
        {
            // The part is keyed to the target's current gender rather than to a value passed in.
            m_target.SetDefaultOverride(m_target.GetGender(), item.Part);
            Apply(instant);

            // Only HAIR and HEAD parts are recorded in m_selection. A part of any other type
            // changes the preview but does not reach the player entity.
            if (item.Part.Type == CustomizationPartType.HAIR)
                m_selection.Hair = item.Part;
            else if (item.Part.Type == CustomizationPartType.HEAD)
                m_selection.Head = item.Part;
            
            ResetPresetsButtonState();
        }

        /// <summary>
        /// Rebuilds the preview from the current overrides and refreshes the hair and head
        /// materials. ChangeElement is dispatched only for non-instant changes; SetPreset moves its
        /// selectors with instant set and dispatches one ChangeAll itself.
        /// </summary>
        private void Apply(bool instant)
        {
            m_target.Apply();
            m_target.UpdateMaterial(
                CustomizationPartType.HAIR,
                CustomizationLogic.CustomizationOn
            );
            m_target.UpdateMaterial(
                CustomizationPartType.HEAD, 
                CustomizationLogic.CustomizationOn
            );

            if (!instant) m_dispatcher.Trigger((UIEventMask) ElementChangeTriggers.ChangeElement);
        }

        /// <summary>
        /// Keeps the typed name and enables confirm only while it is non-empty, so deleting all
        /// text in the field disables confirm.
        /// </summary>
        public void OnNameChanged(string name)
        {
            m_playerName = name;
            m_confirmButton.Interactable = !string.IsNullOrEmpty(m_playerName);
        }

        /// <summary>
        /// Moves every selector to the preset's values, gender first. The face and hair lists
        /// depend on gender (see SetupSelectors), so head and hair are matched against the rebuilt
        /// lists. Returns early when data equals the current selection.
        /// </summary>
        public void SetPreset(CharacterCustomizationPreset data)
        {
            if (data == m_selection) return;

            m_genderSelector.Set(data.Gender, true);
            m_face.Set<CharacterCustomizationConfig.CustomizationItem>(item => item.Part == data.Head, instant: true);
            m_hair.Set<CharacterCustomizationConfig.CustomizationItem>(item => item.Part == data.Hair, instant: true);
            m_hairColor.Set<CharacterCustomizationConfig.CustomizationColor>(item => item.ColorScheme == data.HairColor,
                instant: true);
            m_skinColor.Set<CharacterCustomizationConfig.CustomizationColor>(
                item => item.ColorScheme == data.HeadColor, instant: true);
            
            // One ChangeAll event marks the whole preset change instead of one event per selector.
            m_dispatcher.Trigger((UIEventMask) ElementChangeTriggers.ChangeAll);
        }
        
        public void Randomize()
        {
            //just getting a new preset should be enough.
            var preset = m_config.GetRandomPreset();
            SetPreset(preset);
        }
        
        private void CreateCharacter()
        {
            // This part should handle character/portrait
            // Set name, portrait, and selection into char controller
            // Create entity and save
            // Run cutscene

            if (!m_created)
            {
                // Set before any work so a second click during the sequence does nothing; OnEnable
                // clears it.
                m_created = true;
                // The entity is created before ApplyCustomizationToPlayerEntity, which reads
                // GameData.Instance.PlayerEntity.
                GameConfiguration.Instance.PlayerConfig.CreateEntity();
                // Unless the animated pose is wanted for the portrait, character animation stops
                // before the portrait is taken.
                if (!m_useAnimatedCharacterForPortrait)
                {
                    CharacterPreviewController.Instance.SetCharacterAnimation(false);
                }
                CharacterPreviewController.Instance.SetRotation(0f);
                // The preview is set to m_selection at rotation 0 so the portrait matches the
                // final choices.
                CharacterPreviewController.Instance.SetCharacter(m_selection);

                // The portrait is stored on GameData before CreateCharacterAnimation reads it for
                // the animated slot.
                GameData.Instance.PlayerPortrait = CharacterPreviewController.Instance.PortraitTaker.TakePortrait(CameraPreviewPortraitTaker.CameraSetup.PlayerPortrait);

                ApplyCustomizationToPlayerEntity();

                // The sequence is started without being awaited, and its exceptions are passed to
                // UnityDebugCatch.
                CreateCharacterAnimation().UnityDebugCatch<System.Exception>();
            }
        }

        /// <summary>
        /// Plays the hand-off from editor to game: it swaps the edit widget for the animated slot,
        /// waits one second, plays cinematic 1, starts the story, loads the start zone and saves.
        /// All waits share one cancellation token, and the save is skipped if cancellation was
        /// requested by then.
        /// </summary>
        private async Task CreateCharacterAnimation()
        {
            using (UICancellationScope cancelScope = new UICancellationScope())
            {
                // The back button is ignored from here until the sequence finishes.
                m_canCancel = false;
                m_animatedSlot.Setup(GameData.Instance.PlayerPortrait, m_playerName);

                // Both transitions run together, and the sequence continues once both finish.
                await Task.WhenAll(
                    m_editWidget.Hide(cancelScope.Token),
                    m_animatedSlot.Show(cancelScope.Token)
                );

                await UITaskUtils.SecondsDelay(1f, cancelScope.Token);

                CinematicScreen screen = await UIManager.Instance.SetScreen<CinematicScreen>(TransitionType.HideInstant);
                await screen.Play(1, cancelScope.Token);
                
                // The story event is dispatched before the zone loads, and NEW_GAME only after
                // loading finishes.
                EventBus.Dispatch(StoryEvents.SET_STORY_EVENT, StoryEvent.NewGame_Started);
                
                ConfigId startZoneId = GameConfiguration.Instance.StartZone;
                Zone startZone = ObjectDatabase.Instance.GetObject<Zone>(startZoneId);

                await ZoneManager.Instance.LoadZone(startZone, null, false);
                EventBus.Dispatch(GameEvents.NEW_GAME);
                if(!cancelScope.Token.IsCancellationRequested) await SaveManager.Instance.Save();
                m_canCancel = true;
            }
        }
        
        /// <summary>
        /// Copies the name and m_selection onto the player entity. It adds a name component, a
        /// customization component holding the head part, the hair part and their colour schemes,
        /// and a gender component.
        /// </summary>
        private void ApplyCustomizationToPlayerEntity()
        {
            Entity playerEntity = GameData.Instance.PlayerEntity;
            
            // Apply Name
            playerEntity.AddObject(new EntityNameComponent(){Name = m_playerName});
            
            // Apply Customization
            CustomizationComponent customizationComponent = new CustomizationComponent();
            customizationComponent.Parts = new List<CustomizationPartConfig>()
            {
                m_selection.Head,
                m_selection.Hair
            };
            
            customizationComponent.SetColorScheme(CustomizationPartType.HAIR, m_selection.HairColor);
            customizationComponent.SetColorScheme(CustomizationPartType.HEAD, m_selection.HeadColor);

            playerEntity.AddObject(customizationComponent);

            // Gender Component
            playerEntity.Add(new GenderComponent(){Gender = m_selection.Gender});
        }

        /// <summary>
        /// Blocked while the creation sequence runs, so the player cannot back out mid-transition.
        /// </summary>
        protected override void OnCancel()
        {
            if (!m_canCancel) return;
            base.OnCancel();
        }
    }
}
