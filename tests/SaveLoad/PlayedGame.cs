using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.ZoneManagement;
using Oblelin.Game;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Input;
using Oblelin.Game.Interactions;
using Game.General.Scripts.Player;
using Oblelin.Game.SaveLoad;
using Oblelin.Game.UI;
using TMPro;
using Oblelin.Tests.Framework;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Oblelin.Tests.SaveLoad
{
    /// <summary>
    /// The game as a player has it once a new game has begun: restarted as loading restarts it, the
    /// config scene's objects the jobs meet (UI manager and pool, input, game states), the new game begun
    /// from the title menu's character screen, its player made in the start zone, which the player leaves
    /// for the base camp. Dispose clears the game as its own restart does and takes the config scene's
    /// objects and every listener away.
    /// </summary>
    internal sealed class PlayedGame : IDisposable
    {
        private readonly List<GameObject> m_configScene = new List<GameObject>();

        public PlayedGame(bool newGame = true)
        {
            TestGame.Start();
            // A frame makes the game's main-thread context current on this thread, so the game's
            // awaits resume in the player loop and not on the test runner's context.
            TestGame.RunFrames();
            if (!GameInitialization.Instance.IsInitialized)
            {
                // The config scene the game loads here goes: each played game loads its own.
                FrameworkScope.Destroy(FrameworkScope.ConfigScene(() => Finish(GameInitialization.Instance.Initialize())));
            }
            Restart();
            // What the restart logged is not this test's.
            TestGame.Start();
            KeepGlobalAuraCacheListening();
            BuildConfigScene();
            if (newGame)
            {
                NewGameInTheBaseCamp();
            }
        }

        /// <summary>
        /// The player's new game, then on from the start zone to the base camp as the player goes there.
        /// </summary>
        public static void NewGameInTheBaseCamp()
        {
            NewGame();
            LeaveTheStartZone();
        }

        /// <summary>
        /// The player begins a new game: the title menu's Start button, the name typed on the character
        /// screen and Confirm; runs until the game's new game made the player in the start zone and wrote
        /// its first save.
        /// </summary>
        public static void NewGame()
        {
            var saved = Heard(("saved", SaveLoadEvents.SAVING_DONE));
            Confirm(Open());
            RunUntil(() => saved.Count > 0);
            Xunit.Assert.True(saved.Count > 0, TestGame.Log);
        }

        /// <summary>
        /// The character creation screen, opened from the title menu as the start shows it; the
        /// title menu readies the UI scene with the character preview the screen drives.
        /// </summary>
        public static CharacterCustomizationScreen Open()
        {
            TestGame.Click(TestGame.Await(UIManager.Instance.SetScreen<TitleMenuUI>(TransitionType.Sequential)), "StartButton");
            RunUntil(() => UIManager.IsCurrent<CharacterCustomizationScreen>() && !UIManager.Instance.IsBusy);
            return (CharacterCustomizationScreen)UIManager.Instance.CurrentScreen;
        }

        /// <summary>
        /// The player types the name into the screen's name field, which enables Confirm, and clicks it.
        /// </summary>
        public static void Confirm(CharacterCustomizationScreen screen)
        {
            var confirm = (OblelinButton)TestGame.Get(screen, "m_confirmButton");
            Xunit.Assert.False(confirm.Interactable);
            screen.transform.Find("Name").GetComponent<TMP_InputField>().text = PLAYER_NAME;
            TestGame.Click(screen, "Confirm");
        }

        /// <summary>
        /// The player skips the story's tutorial and walks to the base camp.
        /// </summary>
        public static void LeaveTheStartZone()
        {
            SkipTheTutorial();
            WalkToTheBaseCamp();
        }

        /// <summary>
        /// The player pages through the story's tutorial over the HUD with the skip key, which lets
        /// the start zone's time run.
        /// </summary>
        internal static void SkipTheTutorial()
        {
            RunUntil(() => UIManager.IsCurrent<TutorialScreenUI>());
            RunUntil(() => !UIManager.Instance.IsBusy && !(UIManager.IsCurrent<TutorialScreenUI>() && Combat.TripTests.Press(InputManager.UI.Skip)));
        }

        /// <summary>
        /// The player walks into the trigger of the start zone's way to the base camp and presses the
        /// interact key; runs until the base camp's load made the player there.
        /// </summary>
        public static void WalkToTheBaseCamp()
        {
            InteractableObject way = Array.Find(Object.FindObjectsOfType<InteractableObject>(), i => i.name == "ToBaseCamp");
            var created = Heard(("player", ZoneObjectsSpawnSystemEvents.PLAYER_CREATED));
            Economy.InteractionTests.WalkUpTo(way);
            Combat.TripTests.Press(InputManager.General.Interact);
            RunUntil(() => created.Count > 0 && !ZoneManager.Instance.IsLoading);
            TestGame.RunFrames(2);
        }

        public const string PLAYER_NAME = "Ada";

        public static Zone BaseCamp => ObjectDatabase.Instance.GetObject<Zone>(GameConfiguration.Instance.BasecampZone);

        /// <summary>
        /// Runs frames until the task ends, giving the worker threads and timers the game hands work
        /// to (saving writes off the main thread, unloading waits) the time they take; rethrows its fault.
        /// </summary>
        public static void Finish(Task task)
        {
            RunUntil(() => task.IsCompleted);
            TestGame.Await(task).GetAwaiter().GetResult();
        }

        public static void RunUntil(Func<bool> done)
        {
            // 5000 frames, and on a slow machine as long as 30 s: the game's asynchronous work
            // (loads, saves) takes real time.
            var clock = System.Diagnostics.Stopwatch.StartNew();
            for (int i = 0; (i < 5000 || clock.Elapsed.TotalSeconds < 30) && !done(); i++)
            {
                TestGame.RunFrames();
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// An object of the scenes the game loads beside the config scene, taken away after it
        /// (the screens use it until they go).
        /// </summary>
        public void Add(GameObject go) => m_configScene.Add(go);

        public static List<string> Heard(params (string name, EventBusEvent e)[] events)
        {
            var heard = new List<string>();
            foreach ((string name, EventBusEvent e) in events)
            {
                EventBus.AddListener(e, () => heard.Add(name));
            }
            return heard;
        }

        /// <summary>
        /// The log holds no exception and no error.
        /// </summary>
        public static void AssertCleanLog()
        {
            string log = TestGame.Log;
            Xunit.Assert.False(log.Contains("Exception:") || log.Contains("Error:"), log);
        }

        public void Dispose()
        {
            foreach (GameObject go in m_configScene)
            {
                Object.Destroy(go);
            }
            TestGame.RunFrames();
            Finish(RestartGameHelper.Clear());
            TestGame.ClearEventBus();
            NewZoneManager();
        }

        /// <summary>
        /// The game's start again, on a clean slate: other tests replace game singletons, leave
        /// worlds and destroyed objects registered behind, so the initializable singletons, their
        /// manager and the zone manager are made anew, with no listener of the old ones left.
        /// </summary>
        private static void Restart()
        {
            foreach (Type type in typeof(GameData).Assembly.GetTypes())
            {
                if (type.IsDefined(typeof(InitializableSingletonAttribute), false) || type == typeof(InitializationManager))
                {
                    SingletonReflection.GetDestroyMethod(type).Invoke(null, null);
                }
            }
            Finish(RestartGameHelper.Clear());
            TestGame.ClearEventBus();
            InitializationManager.Instance.CreateInstances();
            Finish(RestartGameHelper.Init());
            NewZoneManager();
        }

        /// <summary>
        /// A zone manager with no zone and no pending load, with the stages the game's
        /// initialization gives it.
        /// </summary>
        private static void NewZoneManager()
        {
            SingletonReflection.GetDestroyMethod(typeof(ZoneManager)).Invoke(null, null);
            FrameworkScope.WithStages(ZoneManager.Instance);
        }

        /// <summary>
        /// The global aura caches its entity until a world is disposed; its cache starts listening
        /// only when first used, after the test bus took the listeners it restores, so each clearing
        /// of the bus would leave it holding an entity of a gone world.
        /// </summary>
        private static void KeepGlobalAuraCacheListening()
        {
            var cache = (SingletonEntity<GlobalAuraComponent>)typeof(GlobalAura).GetField("m_entity", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            cache.Clear();
            EventBus.AddListener(ECSEvents.BEFORE_WORLD_DISPOSE, cache.Clear);
        }

        private void BuildConfigScene() => m_configScene.AddRange(FrameworkScope.ConfigScene(FrameworkScope.LoadConfigScene));
    }
}
