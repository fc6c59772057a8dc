using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using Oblelin.Game.Visitor.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Oblelin.Tests.Framework
{
    /// <summary>
    /// The config scene's UI (loaded unless the test's game has it) and the UI scene, showing the main
    /// HUD over a world the test made, as a building's window finds it; Dispose takes down what it loaded.
    /// </summary>
    internal sealed class Hud : IDisposable
    {
        private readonly List<GameObject> m_roots = UIManager.Instance == null ? FrameworkScope.ConfigScene(FrameworkScope.LoadConfigScene) : new List<GameObject>();

        public Hud()
        {
            // The UI scene (the character preview that takes portraits), which the game loads once the
            // title menu showed.
            UnityAction<Scene, LoadSceneMode> loaded = (scene, mode) => m_roots.AddRange(scene.GetRootGameObjects());
            SceneManager.sceneLoaded += loaded;
            SceneManager.LoadSceneAsync("Scenes/UI", LoadSceneMode.Additive);
            SceneManager.sceneLoaded -= loaded;
            TestGame.Await(UIManager.Instance.SetScreen<MainHUD>());
        }

        /// <summary>
        /// The window of the type once it has shown over the HUD, focused, and a frame has started
        /// its parts, as before the player's first click.
        /// </summary>
        public static T Window<T>() where T : UIModalWindow
        {
            TestGame.RunFrames();
            FrameworkScope.RunUntil(() => ModalWindowContainer.CurrentFocusWindow is T window && window.IsShowing && !window.Busy);
            return (T)ModalWindowContainer.CurrentFocusWindow;
        }

        /// <summary>
        /// The item stacks' list of the window's storage view (its field of that name), as the window
        /// lists them.
        /// </summary>
        public static ListView Stacks(Component window, string view) =>
            (ListView)TestGame.Get(TestGame.Get(TestGame.Get(window, view), "m_storageItemListViewUI"), "m_itemListView");

        /// <summary>
        /// The texts the player reads under the child at the path of a screen or window (the labels
        /// of its tabs or buttons), in their order.
        /// </summary>
        public static string[] Texts(Component screen, string path) =>
            screen.transform.Find(path).GetComponentsInChildren<TMPro.TMP_Text>(true).Select(text => text.text).ToArray();

        /// <summary>
        /// The window's close button, pressed (its code's, or the one its prefab wires; the sell
        /// window closes through its list's); runs until the window is gone and the interaction
        /// that opened it says it finished.
        /// </summary>
        public static void Close(UIModalWindow window, Func<bool> finished)
        {
            FieldInfo close = Array.Find(window.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic),
                f => f.Name == "m_closeButton" || f.Name == "m_exitButton");
            if (close != null)
            {
                ((OblelinButton)close.GetValue(window)).OnClick.Invoke();
            }
            else if (window is OblelinSellWindowUI)
            {
                ((OblelinButton)TestGame.Get(TestGame.Get(window, "m_sellListUI"), "m_closeButton")).OnClick.Invoke();
            }
            else if (window.transform.Find("CloseButton") != null)
            {
                TestGame.Click(window, "CloseButton");
            }
            else
            {
                window.RemoveWinodw();
            }
            FrameworkScope.RunUntil(() => finished() && ModalWindowContainer.CurrentFocusWindow == null && !window.gameObject.activeSelf);
        }

        public void Dispose()
        {
            FrameworkScope.Destroy(m_roots);
        }
    }
}
