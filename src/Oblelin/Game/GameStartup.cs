/*
 * Startup coroutine for the first scene. It notifies startup subscribers, shows a splash screen,
 * warms up input and starts GameInitialization without waiting for it. Once UIManager exists, it
 * hides and destroys the splash and opens the title menu. The splash ends when UIManager appears,
 * not when the initialization task ends.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine;
using Oblelin.Game.Input;
using Oblelin.Game.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Oblelin.Game
{
    public class GameStartup : MonoBehaviour
    {
        [SerializeField]
        private UIWidget m_splashScreen;
        [SerializeField]
        private float m_delay;

        IEnumerator Start()
        {
            Stopwatch sw = Stopwatch.StartNew();

            EventBus.Dispatch(GameStartupEvents.GAME_STARTED); //Init subscribers for game initialization, i.e. SettingsManager

            UIWidget splashScreen = Instantiate(m_splashScreen);
            splashScreen.Show();

            // One frame passes so the splash can appear before the blocking work below.
            yield return null;

            //Preload input
            PreloadInput();

            CollectGC();

            // Not awaited inside the coroutine; exceptions from the task go to UnityDebugCatch
            // instead.
            Task task = GameInitialization.Instance.Initialize();

            task.UnityDebugCatch<System.Exception>();

            CollectGC();

            yield return new WaitUntil(() =>
            {
                return UIManager.Instance != null; //Loaded and initialized by Addressable
            });

            sw.Stop();

            Task hideTask = splashScreen.Hide();

            // Waits for the hide task to end in any state before the splash object is destroyed.
            yield return new WaitUntil(() =>
            {
                return hideTask.IsCanceled || hideTask.IsCompleted ||  hideTask.IsFaulted;
            });
            Destroy(splashScreen.gameObject);

            UIManager.Instance.SetScreen<TitleMenuUI>(TransitionType.Sequential);
        }

        private void CollectGC()
        {
            // Runs blocking forced collections for generations 0 up to MaxGeneration - 1; with
            // MaxGeneration 2 this collects generations 0 and 1.
            int maxGeneration = System.GC.MaxGeneration;
            for (int i = 0; i < maxGeneration; i++)
            {
                System.GC.Collect(i, System.GCCollectionMode.Forced, true);
            }
        }

        private void PreloadInput()
        {
            // Reading the property creates the action asset before the General map is enabled.
            _ = InputManager.OblelinActions;
            InputManager.General.Enable();

            var maps = InputManager.OblelinActions.asset.actionMaps;
            foreach (var map in maps)
            {
                foreach (var action in map.actions)
                {
                    for (int i = 0; i < action.bindings.Count; i++)
                    {
                        InputBinding inputBinding = action.bindings[i];
                    }
                }
            }
        }
    }
}
