// Stand-in for UnityEngine.Application: paths on this machine, play state and quitting (wantsToQuit, quitting).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool s_QuitRequested;

        public static event Func<bool> wantsToQuit;

        public static event Action quitting;

        /// <summary>
        /// Handlers are dropped and never called, unlike Unity, which raises this event when focus
        /// changes.
        /// </summary>
        public static event Action<bool> focusChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public static bool isPlaying { get; internal set; }

        public static bool isEditor => false;

        public static string persistentDataPath
        {
            get
            {
                string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                string path = Folder("OBLELIN_PERSISTENT_DATA_PATH", Path.Combine(local.Length > 0 ? local : Path.GetTempPath(), "Oblelin"));
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/');
            }
        }

        public static string dataPath => Folder("OBLELIN_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "Data")).Replace('\\', '/');

        public static string streamingAssetsPath => dataPath + "/StreamingAssets";

        public static bool IsPlaying(Object obj) => isPlaying;

        public static void Quit() => s_QuitRequested = true;

        /// <summary>
        /// Does nothing here, unlike Unity, which opens the address in the system browser.
        /// </summary>
        public static void OpenURL(string url)
        {
        }

        private static string Folder(string variable, string fallback)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(path) ? fallback : path;
        }

        internal static bool ProcessQuit()
        {
            s_QuitRequested = false;
            if (wantsToQuit != null)
            {
                foreach (Func<bool> handler in wantsToQuit.GetInvocationList())
                {
                    if (!handler())
                    {
                        return false;
                    }
                }
            }
            quitting?.Invoke();
            return true;
        }
    }
}
