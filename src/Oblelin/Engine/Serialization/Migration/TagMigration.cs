/*
 * Registers at runtime start a global JSON migration for Tag that, for data below version 1,
 * builds a Tag from the old numeric TypeId field, which also fills its string form.
 */
using System;
using Oblelin.Engine.Serialization.Codecs;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Engine.Serialization.Migration
{
    public class TagMigration : IJsonMigration<Tag>
    {
        [RuntimeInitializeOnLoadMethod]
        private static void StaticRegister() =>
            JsonSerialization.AddGlobalMigration(new TagMigration());

        public Tag Migrate(JsonMigrationContext context)
        {
            if (context.SerializedVersion < 1)
            {
                return new Tag()
                {
                    TypeId = context.Read<long>("TypeId") 
                };
            }
            return default;
        }

        public int Version => 1;
    }
}
