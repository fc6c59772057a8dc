/*
 * A singleton that gathers every IReddotSaveHandler on its own GameObject and passes save and load
 * calls to them in component order. Save always returns data with non-null empty lists, even when
 * no instance exists, and Load does nothing without an instance.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI.Reddot
{
    public class ReddotSaveManager : MonoSingleton<ReddotSaveManager>
    {
        [SerializeField]
        private IReddotSaveHandler[] m_saveHandlerArray;

        protected override void OnAwake()
        {
            base.OnAwake();
            // Replaces the serialized array at Awake, so only handlers on this same GameObject
            // that exist at this point take part.
            m_saveHandlerArray = GetComponents<IReddotSaveHandler>();
        }

        public static ReddotSaveData Save()
        {
            var result = new ReddotSaveData()
            {
                NewInventoryItems = new List<ItemInstanceID>(),
                NewEquipments = new List<ItemInstanceID>(),
                NewLearneActiveSkills = new List<ConfigId>(),
            };
            if (Instance != null)
            {
                IReddotSaveHandler[] saveHandlers = Instance.m_saveHandlerArray;
                int l = saveHandlers.Length;
                for (int i = 0; i < l; i++)
                {
                    // Passed by ref so that each handler can change fields of result in place, and
                    // later handlers see those changes.
                    saveHandlers[i].AddSaveData(ref result);
                }
            }
            return result;
        }

        public static void Load(ReddotSaveData data)
        {
            if (Instance == null)
                return;

            IReddotSaveHandler[] saveHandlers = Instance.m_saveHandlerArray;
            int l = saveHandlers.Length;
            for (int i = 0; i < l; i++)
            {
                saveHandlers[i].LoadSaveData(in data);
            }
        }
    }
}
