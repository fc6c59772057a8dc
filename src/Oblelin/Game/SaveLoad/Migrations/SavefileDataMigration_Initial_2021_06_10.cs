/*
 * Registers a global JSON migration for save-file metadata when the runtime loads, and reports
 * version 256. Migrate reads the stored data straight back as SavefileMetaData, so migrating
 * changes no fields.
 */
using Unity.Serialization.Json.Adapters;
using UnityEngine;

namespace Oblelin.Game.SaveLoad.Migrations
{
    public class SavefileDataMigration_Initial_2021_06_10 : IJsonMigration<SavefileMetaData>
    {
        public int Version => 256;

        [RuntimeInitializeOnLoadMethod]
        private static void Register()
        {
            Unity.Serialization.Json.JsonSerialization.AddGlobalMigration(new SavefileDataMigration_Initial_2021_06_10());
        }

        public SavefileMetaData Migrate(JsonMigrationContext context)
        {
            return context.Read<SavefileMetaData>();
        }

    }
}
