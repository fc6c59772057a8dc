/*
 * Deserializes a TData from an already parsed SerializedValueView by driving the library's
 * internal reader through JsonPropertyReaderProxy. FromJson takes the shared reader and shared
 * event list, or fresh ones when thread safety is requested or the shared reader reports locked.
 * It configures the reader, then visits a PropertyWrapper holding default(TData) while holding the
 * reader's lock. Error events are logged, and the wrapped value is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using Unity.Properties;
using Unity.Serialization.Json;

namespace Oblelin.Game.SaveLoad
{
  public static class JsonSerializationHelper
  {
    //steal from the JsonSerializer implementation
    public static TData FromJson<TData>(SerializedValueView valueView, JsonSerializationParameters parameters = default)
    {
      // parameters is a by-value copy, so overwriting SerializedType with typeof(TData) never
      // changes the caller's value.
      parameters.SerializedType = typeof(TData);
      var unsafeView = m_unsafeViewMethod.Value.Invoke(valueView, null);
      // A fresh reader is chosen when the caller requests thread safety or when the shared reader
      // reports itself locked.
      var useThreadSafety = parameters.RequiresThreadSafety || m_sharedJsonPropertyReader.IsLocked;

      var reader = useThreadSafety ? new JsonPropertyReaderProxy() : m_sharedJsonPropertyReader;
      var events = useThreadSafety ? new List<DeserializationEvent>() : GetSharedDeserializationEvents();
      reader.SetView(unsafeView);
      reader.SetSerializedType(parameters.SerializedType);
      reader.SetDisableRootAdapters(parameters.DisableRootAdapters);
      reader.SetGlobalAdapters();
      reader.SetGlobalMigrations();
      reader.SetEvents(events);
      //Stealing code without having everything refs
      reader.SetSerializedReferences();

      // Wrap data but do not cache, cause a wrapper only applies one time.
      var wrappedData = PropertyWrapperProxy<TData>.Create(default(TData));
      try
      {
        // The using declaration disposes the lock at the end of the try block, before the events
        // are read.
        using var _ = reader.Lock();
        PropertyContainerProxy.Visit<TData>(ref wrappedData, reader.Value);
      }
      catch (Exception ex)
      {
        throw ex;
      }

      // Only Error events are logged; a payload that is not an Exception reaches LogException as
      // null.
      foreach (var evt in events) //Log the issues we should be reporting
      {
        if(evt.Type == EventType.Error)
        {
          UnityEngine.Debug.LogException(evt.Payload as Exception);
        }
      }

      return PropertyWrapperProxy<TData>.GetValue(wrappedData);
    }

    private static List<DeserializationEvent> GetSharedDeserializationEvents()
    {
      // Clearing here drops events left by the previous shared-path call; the same list object is
      // returned every time.
      m_sharedDeserializationEvents.Clear();
      return m_sharedDeserializationEvents;
    }

    private static MethodInfo GetAsUnsafeViewMethodInfo()
    {
      return typeof(SerializedValueView).GetMethod("AsUnsafe", (BindingFlags.Instance | BindingFlags.NonPublic));
    }

    /// <summary>
    /// Lazy defers the reflection lookup of the non-public AsUnsafe until the first FromJson call.
    /// </summary>
    private static Lazy<MethodInfo>        m_unsafeViewMethod = new Lazy<MethodInfo>(GetAsUnsafeViewMethodInfo);
    private static JsonPropertyReaderProxy m_sharedJsonPropertyReader =
      new JsonPropertyReaderProxy();

    private static readonly List<DeserializationEvent> m_sharedDeserializationEvents =
      new List<DeserializationEvent>();
  }
}
