/*
 * Converts between absolute paths under Application.dataPath and Unity's Assets-relative form.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public static class PathExtensions
    {
        public static string AbsolutePathToAssetRelative(this string path)
        {
            path = path.Replace('\\', '/');
            string assetsPath = Application.dataPath.Replace('\\', '/');

            // Separators are normalised first; e.g. with dataPath C:/Proj/Assets,
            // C:\Proj\Assets\a.png becomes Assets/a.png.
            if (path.Contains(assetsPath))
            {
                return "Assets" + path.Substring(assetsPath.Length);
            }

            return path;
        }

        public static string AssetRelativePathToAbsolute(this string path)
        {
            // Null or empty gives dataPath; otherwise the first six characters, the length of
            // Assets, are replaced by dataPath.
            if (string.IsNullOrEmpty(path))
                return Application.dataPath;

            //Remove "Assets" from path, then append to directory
            return Application.dataPath + path.Substring("Assets".Length);
        }
    }
}
