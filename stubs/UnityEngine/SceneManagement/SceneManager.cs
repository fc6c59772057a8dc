// Stand-in for UnityEngine.SceneManagement.SceneManager: a scene loads the root objects its shipped data lists (none where it has no
// data), objects live in them, and the events fire.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<SceneData> s_Scenes = new List<SceneData>();
        private static readonly Dictionary<string, GameObject> s_Shipped = new Dictionary<string, GameObject>();
        private static readonly List<(SceneData scene, AsyncOperation operation)> s_Unloads = new List<(SceneData, AsyncOperation)>();
        private static SceneData s_Active;
        private static SceneData s_DontDestroy;
        private static int s_NextHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene> sceneUnloaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        internal static SceneData ActiveSceneData => s_Active ?? (s_Active = NewScene("Boot"));

        internal static SceneData DontDestroyScene => s_DontDestroy ?? (s_DontDestroy = new SceneData(++s_NextHandle, "DontDestroyOnLoad"));

        public static Scene GetActiveScene() => new Scene(ActiveSceneData);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !s_Scenes.Contains(scene.m_Data))
            {
                return false;
            }
            Scene previous = GetActiveScene();
            s_Active = scene.m_Data;
            if (previous != scene)
            {
                activeSceneChanged?.Invoke(previous, scene);
            }
            return true;
        }

        /// <summary>
        /// The load finishes before this returns, sceneLoaded included, and the operation comes
        /// back already done, whereas Unity loads over later frames. A name with no shipped data
        /// still gives a new empty scene here, where Unity logs an error and returns null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            List<SceneData> previous = new List<SceneData>(s_Scenes);
            var scene = new Scene(NewScene(sceneName));
            if (mode == LoadSceneMode.Single)
            {
                SetActiveScene(scene);
                foreach (SceneData old in previous)
                {
                    Unload(old);
                }
            }
            if (s_Shipped.TryGetValue(sceneName, out GameObject shipped))
            {
                MakeRoots(shipped, scene.m_Data);
            }
            sceneLoaded?.Invoke(scene, mode);
            return new AsyncOperation(true);
        }

        // The scene goes at the frame's end, after LateUpdate, as Unity unloads it between frames; asked again meanwhile, the same operation.
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unloading the only loaded scene is accepted here; Unity refuses it and returns null.
            if (scene.m_Data == null || !s_Scenes.Contains(scene.m_Data))
            {
                return null;
            }
            (SceneData _, AsyncOperation pending) = s_Unloads.Find(unload => unload.scene == scene.m_Data);
            if (pending == null)
            {
                pending = new AsyncOperation(false);
                s_Unloads.Add((scene.m_Data, pending));
            }
            return pending;
        }

        internal static void RunPendingUnloads()
        {
            foreach ((SceneData scene, AsyncOperation operation) in s_Unloads.ToArray())
            {
                s_Unloads.RemoveAt(0);
                if (s_Scenes.Contains(scene))
                {
                    Unload(scene);
                }
                operation.Complete();
            }
        }

        /// <summary>
        /// The shipped data of a scene: a prefab whose children are the scene's root objects.
        /// </summary>
        internal static void RegisterScene(string sceneName, GameObject roots)
        {
            roots.m_ActiveSelf = false;
            s_Shipped[sceneName] = roots;
        }

        // The roots are copied together, so that their references to each other are kept, and woken once they are in the scene.
        private static void MakeRoots(GameObject shipped, SceneData scene)
        {
            var holder = (GameObject)ObjectCloner.Instantiate(shipped, null, false, null, null);
            Transform[] roots = holder.transform.m_Children.ToArray();
            foreach (Transform root in roots)
            {
                root.Detach();
                root.gameObject.MoveToScene(scene);
            }
            Object.DestroyImmediate(holder);
            foreach (Transform root in roots)
            {
                ScriptRunner.OnActiveChanged(root.gameObject, false);
            }
        }

        private static SceneData NewScene(string sceneName)
        {
            var data = new SceneData(++s_NextHandle, sceneName);
            s_Scenes.Add(data);
            return data;
        }

        private static void Unload(SceneData data)
        {
            foreach (GameObject root in data.m_Roots.ToArray())
            {
                Object.DestroyImmediate(root);
            }
            s_Scenes.Remove(data);
            if (s_Active == data)
            {
                s_Active = s_Scenes.Count > 0 ? s_Scenes[0] : null;
                if (s_Active != null)
                {
                    activeSceneChanged?.Invoke(new Scene(data), new Scene(s_Active));
                }
            }
            sceneUnloaded?.Invoke(new Scene(data));
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            var roots = new List<GameObject>();
            foreach (SceneData scene in s_Scenes)
            {
                roots.AddRange(scene.m_Roots);
            }
            if (s_DontDestroy != null)
            {
                roots.AddRange(s_DontDestroy.m_Roots);
            }
            foreach (GameObject root in roots)
            {
                foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                {
                    yield return t.gameObject;
                }
            }
        }

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        internal static void DestroyAllObjects()
        {
            var roots = new List<GameObject>();
            foreach (SceneData scene in s_Scenes)
            {
                roots.AddRange(scene.m_Roots);
            }
            roots.AddRange(DontDestroyScene.m_Roots);
            foreach (GameObject root in roots)
            {
                Object.DestroyImmediate(root);
            }
        }
    }
}
