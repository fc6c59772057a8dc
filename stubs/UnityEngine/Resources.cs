// Stand-in for UnityEngine.Resources: loads by path from a registry of assets that the stand-ins fill; null or empty when absent.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly List<(string path, Object asset)> s_Assets = new List<(string, Object)>();

        internal static void Register(string path, Object asset) => s_Assets.Add((Normalize(path), asset));

        public static Object Load(string path)
        {
            path = Normalize(path);
            foreach ((string assetPath, Object asset) in s_Assets)
            {
                if (assetPath == path && asset)
                {
                    return asset;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = Normalize(path);
            var result = new List<T>();
            foreach ((string assetPath, Object asset) in s_Assets)
            {
                if ((path.Length == 0 || assetPath == path || assetPath.StartsWith(path + "/")) && asset is T found && found)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Unloads nothing and returns an operation that is already done; Unity frees unreferenced
        /// assets over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);

        private static string Normalize(string path) => path.Replace('\\', '/').Trim('/');
    }
}
