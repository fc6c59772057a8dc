/*
 * Maps registered enum types to integer ids and back, and records which ids are flag masks. The
 * serialized list of entries is the only stored data; after each deserialization it is turned into
 * lookup tables, and the asset becomes the shared instance that the static lookups read.
 * UIEventData, UIEventDispatcher and UIEventState use these ids as TypeId, and IsMask decides
 * whether a state is combined bit by bit or overwritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Oblelin.Engine.UI
{
    public class UIEventIds : SerializedScriptableObject
    {
        /// <summary>
        /// One serialized entry: Type is stored through Odin serialization, Id is the TypeId that
        /// events carry, and IsMask selects bitwise enable and disable handling.
        /// </summary>
        [Serializable]
        private struct TypeInfo
        {
            [Sirenix.Serialization.OdinSerialize]
            [SerializeField]
            public Type Type;
            public int  Id;
            public bool IsMask;
        }

        [Sirenix.Serialization.OdinSerialize]
        private List< TypeInfo > m_typesInfo = new List< TypeInfo >();

        /// <summary>
        /// Rebuild replaces these lookup tables from m_typesInfo.
        /// </summary>
        private           Dictionary< Type, int > m_typeToId = new Dictionary< Type, int >();
        private           Dictionary< int, Type > m_idToType = new Dictionary< int, Type >();
        private           HashSet< int >          m_maskEnum = new HashSet< int >();
        
        private const string                   SAVE_PATH = "Game/General/Configs/UI/UIEventIds.asset";
        private const string                   ASSETS_SAVE_PATH = "Assets\\Game/General/Configs/UI/UIEventIds.asset";
        private static UIEventIds             m_instance;
        private static string                   Fullpath => Application.dataPath + SAVE_PATH;

        private static UIEventIds Instance
        {
            get
            {
                // Only the file name is passed, so the asset must sit under a Resources folder
                // with that name.
                if( m_instance == null )
                {
                    UnityEngine.Resources.Load($"{Path.GetFileNameWithoutExtension(SAVE_PATH)}"); //runs awake and sets m_instance
                }
                return m_instance;
            }
        }

        private void Awake()
        {
            m_instance = this;
        }

        protected override void OnAfterDeserialize()
        {
            base.OnAfterDeserialize();
            // The lookups are rebuilt after every deserialization so they follow the serialized
            // list.
            Rebuild();
        }

        private void Rebuild()
        {
            m_instance = this;
            m_typeToId = new Dictionary< Type, int >();
            m_idToType = new Dictionary< int, Type >();
            m_maskEnum = new HashSet< int >();
            foreach( var info in m_typesInfo )
            {
                if( info.Type == null ) continue;
                // On a clash the first entry wins: a later entry with an id already taken or a
                // type already mapped is logged and skipped, so two types both given id 3 leave
                // only the first.
                if( m_idToType.ContainsKey( info.Id ) )
                {
                    Debug.LogError( $"UI event id collision for {info.Type} and {m_idToType[ info.Id ]}" );
                }
                else if( m_typeToId.ContainsKey( info.Type ) )
                {
                    Debug.LogError( $"Found duplicate type in UIEventIds: {info.Type}" );
                }
                else
                {
                    m_typeToId.Add( info.Type, info.Id );
                    m_idToType.Add( info.Id, info.Type );
                    if( info.IsMask )
                    {
                        m_maskEnum.Add( info.Id );
                    }
                }
            }
        }

        /// <summary>
        /// An unregistered type returns false and gives id 0.
        /// </summary>
        public static bool TryGetId( Type type, out int id )
        {
            return Instance.m_typeToId.TryGetValue( type, out id );
        }

        public static bool TryGetType( int id, out Type type )
        {
            return Instance.m_idToType.TryGetValue( id, out type );
        }

        public static bool IsMask( int id )
        {
            return Instance.m_maskEnum.Contains( id );
        }
    }
}
