// The stand-in player's entry for a host program: start (the shipped data, RuntimeInitializeOnLoadMethod methods, the boot scene), run frames, quit.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine.LowLevel;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerHost
    {
        private static bool s_Initialized;
        private static MainThreadContext s_Context;

        public static bool IsRunning => Application.isPlaying;

        public static void Start(Action loadScene = null)
        {
            if (IsRunning)
            {
                throw new InvalidOperationException("The player is already running.");
            }
            s_Context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(s_Context);
            Application.isPlaying = true;
            // On a later Start this list is empty and ShippedData is not reloaded, so no
            // RuntimeInitializeOnLoadMethod method runs again; Unity's editor, with domain reload
            // off, still runs them on each entry to Play Mode.
            List<(RuntimeInitializeLoadType type, MethodInfo method)> methods = s_Initialized ? new List<(RuntimeInitializeLoadType, MethodInfo)>() : FindInitializeMethods();
            if (!s_Initialized)
            {
                ShippedData.Load();
            }
            RuntimeInitializeLoadType[] order = { RuntimeInitializeLoadType.SubsystemRegistration, RuntimeInitializeLoadType.AfterAssembliesLoaded, RuntimeInitializeLoadType.BeforeSplashScreen, RuntimeInitializeLoadType.BeforeSceneLoad };
            foreach (RuntimeInitializeLoadType type in order)
            {
                RunInitializeMethods(methods, type);
            }
            loadScene?.Invoke();
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
            RunInitializeMethods(methods, RuntimeInitializeLoadType.AfterSceneLoad);
            s_Initialized = true;
        }

        public static void RunFrames(int count, float deltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(s_Context);
            for (int i = 0; i < count && IsRunning; i++)
            {
                Time.BeginFrame(deltaTime);
                Run(LowLevel.PlayerLoop.Current);
                SceneManager.RunPendingUnloads();
                ScriptRunner.RunPendingDestroys();
                if (Application.s_QuitRequested)
                {
                    TryQuit();
                }
            }
        }

        public static bool Quit()
        {
            return !IsRunning || TryQuit();
        }

        public static GameObject NewPrefab(string name) => new GameObject(name, (SceneData)null);

        // The awaits resumed after the scripts' Update; what they destroy goes at the frame's end, after LateUpdate, as the rest.
        internal static void RunDelayedTasks()
        {
            s_Context?.Pump();
        }

        private static bool TryQuit()
        {
            if (!Application.ProcessQuit())
            {
                return false;
            }
            ScriptRunner.RunApplicationQuit();
            SceneManager.DestroyAllObjects();
            Application.isPlaying = false;
            return true;
        }

        private static void Run(PlayerLoopSystem system)
        {
            if (system.type == typeof(UnityEngine.PlayerLoop.FixedUpdate))
            {
                while (Time.NextFixedStep())
                {
                    RunNode(system);
                }
                return;
            }
            RunNode(system);
        }

        private static void RunNode(PlayerLoopSystem system)
        {
            try
            {
                system.updateDelegate?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (system.subSystemList != null)
            {
                foreach (PlayerLoopSystem child in system.subSystemList)
                {
                    Run(child);
                }
            }
        }

        private static void RunInitializeMethods(List<(RuntimeInitializeLoadType type, MethodInfo method)> methods, RuntimeInitializeLoadType type)
        {
            foreach ((RuntimeInitializeLoadType loadType, MethodInfo method) in methods)
            {
                if (loadType != type)
                {
                    continue;
                }
                try
                {
                    method.Invoke(null, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
        }

        private static List<(RuntimeInitializeLoadType, MethodInfo)> FindInitializeMethods()
        {
            var methods = new List<(RuntimeInitializeLoadType, MethodInfo)>();
            string engine = typeof(Object).Assembly.GetName().Name;
            foreach (Assembly assembly in LoadAssemblies())
            {
                bool usesEngine = assembly.GetName().Name == engine || Array.Exists(assembly.GetReferencedAssemblies(), a => a.Name == engine);
                if (!usesEngine)
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type type in types)
                {
                    if (type == null || type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        if (attribute != null && method.GetParameters().Length == 0)
                        {
                            methods.Add((attribute.loadType, method));
                        }
                    }
                }
            }
            return methods;
        }

        private static List<Assembly> LoadAssemblies()
        {
            var assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var names = new HashSet<string>();
            foreach (Assembly assembly in assemblies)
            {
                names.Add(assembly.GetName().Name);
            }
            for (int i = 0; i < assemblies.Count; i++)
            {
                foreach (AssemblyName reference in assemblies[i].GetReferencedAssemblies())
                {
                    if (reference.Name.StartsWith("System") || reference.Name.StartsWith("Microsoft") || reference.Name == "netstandard" || !names.Add(reference.Name))
                    {
                        continue;
                    }
                    try
                    {
                        assemblies.Add(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return assemblies;
        }
    }
}
