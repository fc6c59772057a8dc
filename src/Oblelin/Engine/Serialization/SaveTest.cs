/*
 * Debug key handler: F3 collects data from every entity with a SaveEntityComponent into the entity
 * map and serialized world fields, and F1 serializes the last collected data to test.json in
 * persistentDataPath, replacing any existing file.
 */
using Oblelin.Engine.GeneralECS.Common;
using Engine.GeneralECS.Runtime.Common;
using Unity.Collections;
using Unity.Entities;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Engine.Serialization
{
    public class SaveTest : MonoBehaviour
    {
        private Codecs.EntityMap m_entityMap;
        private SerializedWorld m_serializedWorld;

        private void Update()
        {
            if (Keyboard.current.f1Key.wasPressedThisFrame)
            {
                var savePath = System.IO.Path.Combine(Application.persistentDataPath, "test.json");
                
                if (System.IO.File.Exists(savePath))
                {
                    System.IO.File.Delete(savePath);
                }

                // F1 writes whatever F3 last collected, so F3 must be pressed first.
                var data = ECS.Serialize(m_serializedWorld, m_entityMap, Allocator.TempJob);
                System.IO.File.WriteAllBytes(savePath, data);
            }

            if (Keyboard.current.f3Key.wasPressedThisFrame)
            {
                using (var entityQuery = ECS.EntityManager.CreateEntityQuery(ComponentType.ReadOnly<SaveEntityComponent>()))
                using (var entities = entityQuery.ToEntityArray(Allocator.TempJob))
                {
                    ECS.CollectData(entities, out m_entityMap, out m_serializedWorld, Allocator.Temp);
                }
            }
        }
    }
}
