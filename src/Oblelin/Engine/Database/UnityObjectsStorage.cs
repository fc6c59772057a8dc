/*
 * A ScriptableObject holding the serialized list of database objects. Objects returns that list
 * itself, so ObjectDatabase's null removal edits the stored list directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblelin.Engine.Database {

    [System.Serializable]
    internal class UnityObjectsStorage : ScriptableObject
    {
        public List<DatabaseObject> Objects
        {
            get => m_objects;
        }

        private static readonly string FILE_PATH = "Assets/Game/General/Configs/UnityObjectsStorage.asset";

        [SerializeField]
        private List<DatabaseObject> m_objects = new List<DatabaseObject>();
    }

}
