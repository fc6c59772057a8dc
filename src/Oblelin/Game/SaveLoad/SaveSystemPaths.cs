/*
 * Returns the folder for savefiles. This is the path stored in PlayerPrefs under "SavesFolderPath"
 * if one is set, otherwise a "Saves" folder inside Unity's persistent data path.
 */
using System.IO;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
    public static class SaveSystemPaths
    {
        public static string GetFolderPath()
        {
            return PlayerPrefs.GetString(SAVES_FOLDER_PATH_KEY, m_defaultSavesFilesFolder);
        }

        private const string SAVES_FOLDER_PATH_KEY = "SavesFolderPath";
        private static readonly string m_defaultSavesFilesFolder = Path.Combine(Application.persistentDataPath, "Saves");
    }
}
