/*
 * A serializable scene name that converts implicitly to string. Its serialization callbacks do
 * nothing, and a default instance converts to null.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine
{
    [Serializable]
    public struct SceneReference : ISerializationCallbackReceiver
    {
        [SerializeField]
        private string m_name;

        public void OnAfterDeserialize()
        {

        }

        public void OnBeforeSerialize()
        {

        }

        public static implicit operator string(SceneReference sceneReference) => sceneReference.m_name;
    }
}
