// Stand-in for Unity.Serialization.Json.JsonSerialization: writes values as JSON text and reads them back.
using System.Collections.Generic;
using System.IO;
using Unity.Collections;
using Unity.Properties;
using Unity.Serialization.Json.Adapters;
using Unity.Serialization.Json.LowLevel;

namespace Unity.Serialization.Json
{
    public static class JsonSerialization
    {
        private static readonly List<IJsonAdapter> s_Adapters = new List<IJsonAdapter>();
        private static readonly List<IJsonMigration> s_Migrations = new List<IJsonMigration>();
        private static readonly SerializedReferences s_SharedReferences = new SerializedReferences();

        public static void AddGlobalAdapter(IJsonAdapter adapter)
        {
            s_Adapters.Add(adapter);
        }

        public static void AddGlobalMigration(IJsonMigration migration)
        {
            s_Migrations.Add(migration);
        }

        internal static List<IJsonAdapter> GetGlobalAdapters()
        {
            return s_Adapters;
        }

        internal static List<IJsonMigration> GetGlobalMigrations()
        {
            return s_Migrations;
        }

        internal static SerializedReferences GetSharedSerializedReferences()
        {
            return s_SharedReferences;
        }

        public static string ToJson<T>(T value, JsonSerializationParameters parameters = default)
        {
            using var writer = new JsonWriter(parameters.InitialCapacity, Allocator.Temp, new JsonWriterOptions { Minified = parameters.Minified });
            ToJson(writer, value, parameters);
            return writer.ToString();
        }

        public static void ToJson<T>(JsonWriter writer, T value, JsonSerializationParameters parameters = default)
        {
            SerializedReferences references = null;
            if (!parameters.DisableSerializedReferences)
            {
                references = new SerializedReferences();
                new JsonPropertyWriter(new JsonWriter(), parameters, references, true).Write(value);
            }
            new JsonPropertyWriter(writer, parameters, references, false).Write(value);
        }

        public static T FromJson<T>(string json, JsonSerializationParameters parameters = default)
        {
            var value = default(T);
            FromJsonOverride(json, ref value, parameters);
            return value;
        }

        public static void FromJsonOverride<T>(string json, ref T container, JsonSerializationParameters parameters = default)
        {
            var result = Read(JsonParser.Parse(json), ref container, parameters);
            if (!result.DidSucceed())
            {
                result.Throw();
            }
        }

        public static bool TryFromJsonOverride<T>(Stream input, ref T container, out DeserializationResult result, JsonSerializationParameters parameters = default)
        {
            try
            {
                result = Read(JsonParser.Parse(new StreamReader(input).ReadToEnd()), ref container, parameters);
            }
            catch (System.FormatException e)
            {
                result = new DeserializationResult(new List<DeserializationEvent> { new DeserializationEvent(EventType.Error, e) });
            }
            return result.DidSucceed();
        }

        private static DeserializationResult Read<T>(UnsafeValueView view, ref T container, JsonSerializationParameters parameters)
        {
            var events = new List<DeserializationEvent>();
            var reader = new JsonPropertyReader();
            reader.SetView(view);
            reader.SetSerializedType(parameters.SerializedType);
            reader.SetDisableRootAdapters(parameters.DisableRootAdapters);
            reader.SetGlobalAdapters(s_Adapters);
            reader.SetUserDefinedAdapters(parameters.UserDefinedAdapters);
            reader.SetGlobalMigrations(s_Migrations);
            reader.SetEvents(events);
            reader.SetSerializedReferences(parameters.DisableSerializedReferences ? null : new SerializedReferences());
            var wrapper = new PropertyWrapper<T>(container);
            PropertyContainer.Visit(ref wrapper, reader);
            container = wrapper.Value;
            return new DeserializationResult(events);
        }
    }
}
