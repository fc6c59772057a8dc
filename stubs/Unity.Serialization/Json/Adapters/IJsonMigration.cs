// Stand-in for Unity.Serialization.Json.Adapters.IJsonMigration: upgrades JSON saved at an older version of a type.
namespace Unity.Serialization.Json.Adapters
{
    public interface IJsonMigration
    {
        int Version { get; }
    }

    public interface IJsonMigration<TValue> : IJsonMigration
    {
        TValue Migrate(JsonMigrationContext context);
    }
}
