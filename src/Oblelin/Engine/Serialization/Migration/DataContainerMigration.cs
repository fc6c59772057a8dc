/*
 * Registers at runtime start a global JSON migration for DataContainer data below version 1, where
 * TypeId was a numeric field; it reads that field as a long and sets it through the property,
 * which also fills the string field.
 */
using System;
using Oblelin.Engine.Serialization.Codecs;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Engine.Serialization.Migration
{
    public class DataContainerMigration : IJsonMigration<DataContainer>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void StaticRegister() =>
            JsonSerialization.AddGlobalMigration(new DataContainerMigration());

        public DataContainer Migrate(JsonMigrationContext context)
        {
            if (context.SerializedVersion < 1)
            {
                var value = context.Read<DataContainer>(context.SerializedObject);
                value.TypeId = context.Read<long>("TypeId");
                return value;
            }
            return default;
        }

        public int Version => 1;
    }
}
