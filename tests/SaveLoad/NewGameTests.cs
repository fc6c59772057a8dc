using System;
using System.Collections;
using System.Linq;
using Cinemachine;
using Game.General.Scripts.CharacterCustomization.Runtime;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.Character;
using Oblelin.Game.Character.UI;
using Oblelin.Game.CharacterCustomization;
using Oblelin.Game.Research;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.UI;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using Xunit;

namespace Oblelin.Tests.SaveLoad
{
    public class NewGameTests
    {
        [Fact]
        public void ConfirmingANewCharacterMakesThePlayerInTheStartZoneWithTheResearchesAndWritesTheFirstSave()
        {
            using var game = new PlayedGame(newGame: false);
            CharacterCustomizationScreen screen = Open(game);
            var heard = PlayedGame.Heard(("new game", GameEvents.NEW_GAME), ("saved", SaveLoadEvents.SAVING_DONE));

            Confirm(screen);
            PlayedGame.RunUntil(() => heard.Contains("saved"));

            Assert.Equal(new[] { "new game", "saved" }, heard);
            Assert.Equal(ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.StartZone), ZoneManager.Instance.CurrentZone);
            using NativeArray<Entity> players = ECS.CreateReadOnlyQuery<PlayerCharacterComponent>().ToEntityArray(Allocator.Temp);
            Entity player = Assert.Single(players);
            Assert.Equal(PlayedGame.PLAYER_NAME, ECS.GetObject<EntityNameComponent>(player).Name);
            // The look chosen on the screen (the shipped choices: one head, one hair, one colour).
            var look = ECS.GetObject<CustomizationComponent>(player);
            Assert.Equal(new[] { CustomizationPartType.HEAD, CustomizationPartType.HAIR }, look.Parts.Select(part => part.Type));
            Assert.Equal(new[] { CustomizationPartType.HAIR, CustomizationPartType.HEAD }, look.ColorSchemes.Select(scheme => scheme.PartType));
            Assert.All(look.ColorSchemes, scheme => Assert.NotNull(ObjectDatabase.Instance.GetObject<CustomizationColorSchemeConfig>(scheme.Scheme)));
            Assert.Equal(CharacterPreviewController.Instance.TargetCharacter.GetGender(), ECS.Get<GenderComponent>(player).Gender);
            foreach (ResearchConfig research in ObjectDatabase.Instance.GetObjectsList<ResearchConfig>())
            {
                Assert.True(ECS.Exists(ECS.GetExistingSystem<ResearchSystemGroup>().FindResearchEntity(research)), research.name);
            }
            PlayedGame.Finish(SaveManager.Instance.FileManager.Refresh());
            Assert.Equal(PlayedGame.PLAYER_NAME, SaveManager.Instance.FileManager.SaveSlots[0].Savefiles[0].Meta.PlayerName);
            PlayedGame.AssertCleanLog();
        }

        [Fact]
        public void BackLeavesTheScreenOnlyBeforeTheCharacterIsConfirmed()
        {
            using var game = new PlayedGame(newGame: false);
            int backs = 0;
            CharacterCustomizationScreen screen = Open(game, opened => opened.SetCancelOverride(() => backs++));
            var back = (OblelinButton)TestGame.Get(screen, "m_backButton");
            var heard = PlayedGame.Heard(("saved", SaveLoadEvents.SAVING_DONE));

            back.OnClick.Invoke();
            Confirm(screen);
            back.OnClick.Invoke();
            PlayedGame.RunUntil(() => heard.Count > 0);

            Assert.Equal(1, backs);
        }

        /// <summary>
        /// The character creation screen, pushed as the title menu pushes it, beside the shared
        /// character preview it drives.
        /// </summary>
        private static CharacterCustomizationScreen Open(PlayedGame game, Action<CharacterCustomizationScreen> onOpen = null)
        {
            game.Add(Preview());
            return TestGame.Await(UIManager.Instance.Push(TransitionType.Parallel, onOpen));
        }

        /// <summary>
        /// The player types the name and presses confirm.
        /// </summary>
        private static void Confirm(CharacterCustomizationScreen screen)
        {
            var confirm = (OblelinButton)TestGame.Get(screen, "m_confirmButton");
            screen.OnNameChanged(PlayedGame.PLAYER_NAME);
            Assert.True(confirm.Interactable);
            confirm.OnClick.Invoke();
        }

        /// <summary>
        /// The character preview of the UI scene (engine scenes are not written): its camera, the
        /// portrait camera and the animated and still models, each with one renderer for every part.
        /// </summary>
        private static GameObject Preview()
        {
            var root = new GameObject("CharacterPreview");
            root.SetActive(false);
            var camera = new GameObject("Camera", typeof(Camera));
            camera.transform.SetParent(root.transform, false);
            var virtualCamera = root.AddComponent<CinemachineVirtualCamera>();
            var portrait = root.AddComponent<CameraPreviewPortraitTaker>();
            TestGame.Set(portrait, "m_camera", camera.GetComponent<Camera>());
            TestGame.Set(portrait, "m_cameras", new[] { virtualCamera, virtualCamera, virtualCamera });
            var preview = root.AddComponent<CharacterPreviewController>();
            TestGame.Set(preview, "m_camera", camera.GetComponent<Camera>());
            TestGame.Set(preview, "m_characterRoot", root.transform);
            TestGame.Set(preview, "m_portraitTaker", portrait);
            TestGame.Set(preview, "m_faceCamera", virtualCamera);
            TestGame.Set(preview, "m_animatedCharacter", Model(root, "Animated", typeof(Animator)));
            TestGame.Set(preview, "m_nonAnimatedCharacter", Model(root, "Still"));
            root.SetActive(true);
            return root;
        }

        private static CustomizationLogic Model(GameObject parent, string name, params Type[] components)
        {
            var model = new GameObject(name, components);
            model.transform.SetParent(parent.transform, false);
            var renderer = model.AddComponent<SkinnedMeshRenderer>();
            var logic = model.AddComponent<CustomizationLogic>();
            object container = TestGame.Get(logic, "m_skinnedMeshContainer");
            var renderers = (IList)TestGame.Get(container, "m_data");
            foreach (CustomizationPartType part in CustomizationLogic.PARTS)
            {
                object entry = Activator.CreateInstance(renderers.GetType().GetGenericArguments()[0], true);
                TestGame.Set(entry, "m_type", part);
                renderers.Add(TestGame.Set(entry, "m_renderer", renderer));
            }
            ((ISerializationCallbackReceiver)container).OnAfterDeserialize();
            return logic;
        }
    }
}
