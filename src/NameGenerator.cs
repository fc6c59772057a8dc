 /*
  * Loads first and last name lists from JSON files under the streaming assets folder when the game
  * starts, then builds random names from them. GetName joins a random first name and a random last
  * name with a space, and GetRandomPlayerName returns only a first name.
  */
 using System.Collections.Generic;
using System.IO;
using Oblelin.Engine;
using BehaviorDesigner.Runtime.Tasks;
using Unity.Serialization.Json;
using UnityEngine;

public static class NameGenerator
{
    private const string LASTNAMESJSON = "Name/LastNames.json";
    private const string FIRSTNAMESJSON = "Name/FirstNames.json";

    private static List<string> m_lastNames;
    private static List<string> m_firstNames;
    
    /// <summary>
    /// Unity calls this automatically on startup, so the lists are filled before gameplay code asks
    /// for names.
    /// </summary>
    [RuntimeInitializeOnLoadMethod()]
    static void Load()
    {
        m_lastNames = LoadNameFile(LASTNAMESJSON);
        m_firstNames = LoadNameFile(FIRSTNAMESJSON);
    }

    private static List<string> LoadNameFile(string path)
    {
        // cast file path
        string nameFilePath = Path.Combine(Application.streamingAssetsPath, path);


        // validate the file path
        if (!File.Exists(nameFilePath))
        {
            // A missing file is logged and yields an empty list rather than null.
            Debug.LogError($"Could not load file at path: {nameFilePath}");
            return new List<string>();
        }

        using (FileStream gameData = File.OpenRead(nameFilePath))
        {
            // The file is expected to hold a JSON array of strings.
            return JsonSerialization.FromJson<List<string>>(gameData);
        }
    }

    public static string GetName()
    {
        return $"{m_firstNames.GetRandom()} {m_lastNames.GetRandom()}";
    }

    public static string GetRandomPlayerName()
    {
        return m_firstNames.GetRandom();
    }
}
