/*
 * Wraps one instance of Unity.Serialization's internal JsonPropertyReader type, found by name at
 * run time, and exposes its setup methods, its lock and its locked state as plain calls. The
 * static constructor finds the reader and view types once and compiles one expression-tree
 * delegate for each reader member used, so later calls avoid per-call reflection. Each delegate
 * takes the reader as object and casts it back to the real type. Each proxy instance creates its
 * own reader. JsonSerializationHelper calls the setters first, then Lock, then the visit that
 * reads data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Unity.Serialization.Json;
using Unity.Serialization.Json.Adapters;

namespace Oblelin.Game.SaveLoad
{
  //Steal internal code from the JsonSerializer implementation
  public class JsonPropertyReaderProxy
  {
    /// <summary>
    /// Builds a fresh reader through the compiled factory; the static constructor has filled
    /// m_createPropertyReader before any instance can be made.
    /// </summary>
    public JsonPropertyReaderProxy ()
    {
      m_jsonPropertyReader = m_createPropertyReader();
    }

    /// <summary>
    /// The raw reader object, typed only as object; JsonSerializationHelper passes it as the
    /// visitor to PropertyContainerProxy.Visit.
    /// </summary>
    internal object Value => m_jsonPropertyReader;

    internal bool IsLocked => m_isLocked(m_jsonPropertyReader);

    /// <summary>
    /// unsafeView must be an UnsafeValueView, such as the result of SerializedValueView.AsUnsafe;
    /// the delegate casts it, so a value of another type throws when the call runs.
    /// </summary>
    internal void SetView (object unsafeView) => m_setView(m_jsonPropertyReader, unsafeView);

    internal void SetSerializedType (Type serializedType) => m_setSerializedType(m_jsonPropertyReader, serializedType);

    internal void SetDisableRootAdapters (bool disableRootAdapters) =>
      m_setDisableRootAdapters(m_jsonPropertyReader, disableRootAdapters);

    /// <summary>
    /// Takes no list: the compiled delegate fetches the library's global adapter list itself, and
    /// it does so on each call rather than once when the delegate is built.
    /// </summary>
    internal void SetGlobalAdapters () => m_setGlobalAdapters(m_jsonPropertyReader);

    internal void SetGlobalMigrations () => m_setGlobalMigrations(m_jsonPropertyReader);

    internal void SetEvents (List<DeserializationEvent> events) => m_setEventsList(m_jsonPropertyReader, events);

    /// <summary>
    /// Returns the reader's lock result as IDisposable; JsonSerializationHelper holds it in a using
    /// declaration so it is disposed when the visit's block ends.
    /// </summary>
    internal IDisposable Lock () => m_lock(m_jsonPropertyReader);

    /// <summary>
    /// With no argument, the default parameters have DisableSerializedReferences and
    /// RequiresThreadSafety both false, so the reader gets the shared references object from
    /// JsonSerialization.
    /// </summary>
    internal void SetSerializedReferences (JsonSerializationParameters parameters = default (JsonSerializationParameters)) => m_setSerializedReferences(m_jsonPropertyReader, parameters);

    /// <summary>
    /// Compiles () =&gt; (object)new type(); the return jumps to a label whose default of null is
    /// never reached, because the return always runs first.
    /// </summary>
    private static Func<object> GenerateCreateFunc (Type type)
    {
      var newInst         = Expression.New(type);
      var label           = Expression.Label(typeof(object));
      var @return         = Expression.Return(label, newInst, typeof(object));
      var labelExpression = Expression.Label(label, Expression.Default(typeof(object)));
      var blockExpression = Expression.Block(@return, labelExpression);
      return (Func<object>)Expression.Lambda(blockExpression).Compile();
    }

    private static Action<object, object> GenerateSetViewAction (Type readerType, Type unsafeViewType)
    {
      var instanceParam    = Expression.Parameter(typeof(object));
      var unsafeViewParam  = Expression.Parameter(typeof(object));
      var instanceConvert  = Expression.Convert(instanceParam, readerType);
      // GetMethod finds the public instance SetView by name alone; if it is absent it yields null,
      // and Expression.Call then throws while the type initializer runs.
      var setViewMethod    = readerType.GetMethod("SetView", (BindingFlags.Public | BindingFlags.Instance));
      var viewConvert      = Expression.Convert(unsafeViewParam, unsafeViewType);
      var setViewParamMethod = Expression.Call(instanceConvert, setViewMethod, viewConvert);
      // Result: (object reader, object view) => ((ReaderType)reader).SetView((ViewType)view).
      var lambdaExpression = Expression.Lambda(Expression.Block(setViewParamMethod), instanceParam, unsafeViewParam);
      return (Action<object, object>)lambdaExpression.Compile();
    }

    private static Action<object, Type> GenerateSetSerializedType (Type readerType)
    {
      var instanceParam                = Expression.Parameter(typeof(object));
      var unsafeSerializedTypeValParam = Expression.Parameter(typeof(Type));
      var instanceConvert              = Expression.Convert(instanceParam, readerType);
      // Same shape as the SetView builder, but the Type argument needs no cast because its
      // parameter is already typed as Type.
      var setSerializedTypeMethod      = readerType.GetMethod("SetSerializedType", (BindingFlags.Public | BindingFlags.Instance));
      var setSerializedTypeParamMethod = Expression.Call(instanceConvert, setSerializedTypeMethod, unsafeSerializedTypeValParam);
      var lambdaExpression             = Expression.Lambda(Expression.Block(setSerializedTypeParamMethod), instanceParam, unsafeSerializedTypeValParam);
      return (Action<object, Type>)lambdaExpression.Compile();
    }

    private static Action<object, bool> GenerateSetDisableRootAdapters (Type readerType)
    {
      var instanceParam                = Expression.Parameter(typeof(object));
      var disableRootAdaptersParam = Expression.Parameter(typeof(bool));
      var instanceConvert              = Expression.Convert(instanceParam, readerType);
      // The local names reuse the serialized-type wording but hold SetDisableRootAdapters; the
      // result is (object reader, bool flag) => ((ReaderType)reader).SetDisableRootAdapters(flag).
      var setSerializedTypeMethod      = readerType.GetMethod("SetDisableRootAdapters", (BindingFlags.Public | BindingFlags.Instance));
      var setSerializedTypeParamMethod = Expression.Call(instanceConvert, setSerializedTypeMethod, disableRootAdaptersParam);
      var lambdaExpression             = Expression.Lambda(Expression.Block(setSerializedTypeParamMethod), instanceParam, disableRootAdaptersParam);
      return (Action<object, bool>)lambdaExpression.Compile();
    }

    private static Action<object> GenerateSetGlobalAdapters (Type readerType)
    {
      var instanceParam   = Expression.Parameter(typeof(object));
      var instanceConvert = Expression.Convert(instanceParam, readerType);
      var setGlobalAdaptersMethod = readerType.GetMethod("SetGlobalAdapters", (BindingFlags.Public | BindingFlags.Instance));
      // Block-local variable for the list returned by JsonSerialization.GetGlobalAdapters, a
      // static non-public method found by name; the call sits in the lambda body, so it runs on
      // every invocation.
      var adaptersParam = Expression.Variable(typeof(List<IJsonAdapter>), "adapters");
      var getGlobalAdapters =
        Expression.Call(typeof(JsonSerialization).GetMethod("GetGlobalAdapters",
                                                            (BindingFlags.Static | BindingFlags.NonPublic)));
      var assignAdaptersMethod = Expression.Assign(adaptersParam, getGlobalAdapters);
      var setGlobalAdaptersParamMethod = Expression.Call(instanceConvert, setGlobalAdaptersMethod, adaptersParam);
      // Result: reader => { var adapters = JsonSerialization.GetGlobalAdapters();
      // ((ReaderType)reader).SetGlobalAdapters(adapters); }.
      var lambdaExpression = Expression.Lambda(Expression.Block(new[] { adaptersParam },
                                                                assignAdaptersMethod,
                                                                setGlobalAdaptersParamMethod
                                                               ),
                                               instanceParam
                                              );
      return (Action<object>)lambdaExpression.Compile();
    }

    /// <summary>
    /// Mirror of the adapters builder: GetGlobalMigrations runs each time the delegate does, and
    /// its list is passed to SetGlobalMigrations.
    /// </summary>
    private static Action<object> GenerateSetGlobalMigrations (Type readerType)
    {
      var instanceParam   = Expression.Parameter(typeof(object));
      var instanceConvert = Expression.Convert(instanceParam, readerType);
      var setGlobalMigrationMethod = readerType.GetMethod("SetGlobalMigrations", (BindingFlags.Public | BindingFlags.Instance));
      var migrationsParam = Expression.Variable(typeof(List<IJsonMigration>), "migrations");
      var getGlobalMigrations =
        Expression.Call(typeof(JsonSerialization).GetMethod("GetGlobalMigrations",
                                                             (BindingFlags.Static | BindingFlags.NonPublic)));
      var assignMigrationsMethod = Expression.Assign(migrationsParam, getGlobalMigrations);
      var setGlobalMigrationsParamMethod = Expression.Call(instanceConvert, setGlobalMigrationMethod, migrationsParam);
      var lambdaExpression = Expression.Lambda(Expression.Block(new[] { migrationsParam },
                                                                assignMigrationsMethod,
                                                                setGlobalMigrationsParamMethod
                                                               ),
                                               instanceParam
                                              );
      return (Action<object>)lambdaExpression.Compile();
    }

    private static Action<object, List<DeserializationEvent>> GenerateSetEvents(Type readerType)
    {
      var instanceParam      = Expression.Parameter(typeof(object));
      var eventsListParam    = Expression.Parameter(typeof(List<DeserializationEvent>));
      var instanceConvert    = Expression.Convert(instanceParam, readerType);
      var setEventsMethod    =
        readerType.GetMethod("SetEvents", (BindingFlags.Public | BindingFlags.Instance));
      var setEventsParamMethod = Expression.Call(instanceConvert, setEventsMethod, eventsListParam);
      var lambdaExpression     = Expression.Lambda(Expression.Block(setEventsParamMethod), instanceParam, eventsListParam);
      return (Action<object, List<DeserializationEvent>>)lambdaExpression.Compile();
    }

    private static Func<object, IDisposable> GenerateLock (Type readerType)
    {
      var instanceParam = Expression.Parameter(typeof(object));
      var instanceConvert = Expression.Convert(instanceParam, readerType);
      // The search covers public and non-public instance methods, including inherited ones, so a
      // non-public or inherited Lock is also found.
      var setGlobalAdaptersMethod = readerType.GetMethod("Lock", (BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy));
      var callLock = Expression.Call(instanceConvert, setGlobalAdaptersMethod);
      // The lock result is converted to IDisposable so callers can dispose it in a using
      // statement.
      var convert = Expression.Convert(callLock, typeof(IDisposable));
      var label = Expression.Label(typeof(IDisposable));
      var @return = Expression.Return(label, convert, typeof(IDisposable));
      var labelExpression = Expression.Label(label, Expression.Default(typeof(IDisposable)));
      var blockExpression = Expression.Block(@return, labelExpression);
      return (Func<object, IDisposable>)Expression.Lambda(blockExpression, instanceParam)
                                                  .Compile();
    }

    /// <summary>
    /// Compiles (reader, p) =&gt; { serializedRefs = default; if (!p.DisableSerializedReferences)
    /// serializedRefs = p.RequiresThreadSafety ? new SerializedReferences() :
    /// JsonSerialization.GetSharedSerializedReferences();
    /// ((ReaderType)reader).SetSerializedReferences(serializedRefs); }.
    /// </summary>
    private static Action<object, JsonSerializationParameters> GenerateSetSerializedReferences(Type readerType)
    {
      // SerializedReferences is looked up by simple name in the reader's own assembly, and the
      // first match is taken.
      var serializedReferencesType =
        readerType.Assembly.GetTypes()
                  .Where(x => x.Name == "SerializedReferences")
                  .FirstOrDefault();
      var instanceRefParam      = Expression.Parameter(typeof(object));
      var parametersParam    = Expression.Parameter(typeof(JsonSerializationParameters));
      var instanceConvert    = Expression.Convert(instanceRefParam, readerType);
      var instanceVariable   = Expression.Variable(serializedReferencesType, "serializedRefs");
      var getDisableReferencesExpression = Expression.PropertyOrField(parametersParam, "DisableSerializedReferences");
      var getRequiredThreadSafetyExpression = Expression.PropertyOrField(parametersParam, "RequiresThreadSafety");
      var getSharedSerializedReferences =
        Expression.Call(typeof(JsonSerialization).GetMethod("GetSharedSerializedReferences",
                                                            (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)));
      // Starting from the type's default means that with DisableSerializedReferences true the
      // reader receives null for a class type, or a zeroed value for a struct.
      var assignDefault = Expression.Assign(instanceVariable,
                                            Expression.Default(serializedReferencesType));
      // Worked case: DisableSerializedReferences false with RequiresThreadSafety true gives a new
      // instance for this reader alone; both false gives the library's shared instance.
      var testThreadSafetyAndAssignReference = Expression.Assign(
        instanceVariable,
        Expression.Condition(getRequiredThreadSafetyExpression,
                             Expression.New(serializedReferencesType),
                             getSharedSerializedReferences,
                             serializedReferencesType));
      var testDisableReferences = Expression.IfThen(Expression.Not(getDisableReferencesExpression),
                                                    testThreadSafetyAndAssignReference);
      var setGlobalAdaptersMethod = readerType.GetMethod("SetSerializedReferences", (BindingFlags.Public | BindingFlags.Instance));
      var setGlobalAdaptersParamMethod = Expression.Call(instanceConvert, setGlobalAdaptersMethod, instanceVariable);
      var lambdaExpression = Expression.Lambda(Expression.Block(new[]
                                                                {
                                                                  instanceVariable,
                                                                },
                                                                assignDefault,
                                                                testDisableReferences,
                                                                setGlobalAdaptersParamMethod
                                                               ),
                                               instanceRefParam,
                                               parametersParam
                                              );
      return (Action<object, JsonSerializationParameters>)lambdaExpression.Compile();
    }

    private static Func<object, bool> GenerateIsLocked(Type readerType)
    {
      var instanceParam = Expression.Parameter(typeof(object));
      // Reads IsLocked as a property or a field, by name, on the cast reader; the return and label
      // give the same result as a plain expression body.
      var member = Expression.PropertyOrField(Expression.Convert(instanceParam, readerType), "IsLocked");
      var label = Expression.Label(typeof(bool));
      var @return = Expression.Return(label, member, typeof(bool));
      var labelExpression = Expression.Label(label, Expression.Default(typeof(bool)));
      var blockExpression = Expression.Block(@return, labelExpression);
      return (Func<object, bool>)Expression.Lambda(blockExpression, instanceParam)
                                            .Compile();
    }

    /// <summary>
    /// These delegates are static and built once; each takes the reader as its first argument, so
    /// one compiled delegate serves every proxy instance.
    /// </summary>
    private static Func<object>                                         m_createPropertyReader;
    private static Action<object, object>                               m_setView;
    private static Action<object, Type>                                 m_setSerializedType;
    private static Action<object, bool>                                 m_setDisableRootAdapters;
    private static Action<object>                                       m_setGlobalAdapters;
    private static Action<object>                                       m_setGlobalMigrations;
    private static Action<object, List<DeserializationEvent>>           m_setEventsList;
    private static Func<object, IDisposable>                            m_lock;
    private static Action<object, JsonSerializationParameters>          m_setSerializedReferences;
    private static Func<object, bool>                                   m_isLocked;

    /// <summary>
    /// The reader this proxy owns; it is set only in the constructor.
    /// </summary>
    private object m_jsonPropertyReader;

    /// <summary>
    /// Runs once before first use. The reader and view types are found by simple name among all
    /// types of the assembly that defines JsonSerialization. If either is absent, FirstOrDefault
    /// yields null, building the delegates throws, and the type cannot be used.
    /// </summary>
    static JsonPropertyReaderProxy()
    {
      var assembly = typeof(JsonSerialization).Assembly;
      var types    = assembly.GetTypes();
      var readerType = types.Where(x => x.Name == "JsonPropertyReader")
                            .FirstOrDefault();
      var unsafeViewType = types.Where(x => x.Name == "UnsafeValueView")
                                .FirstOrDefault();

      m_createPropertyReader   = GenerateCreateFunc(readerType);

      m_setView                = GenerateSetViewAction(readerType, unsafeViewType);

      m_setSerializedType      = GenerateSetSerializedType(readerType);

      m_setDisableRootAdapters = GenerateSetDisableRootAdapters(readerType);

      m_setGlobalAdapters      = GenerateSetGlobalAdapters(readerType);

      m_setGlobalMigrations    = GenerateSetGlobalMigrations(readerType);

      m_setEventsList          = GenerateSetEvents(readerType);

      m_lock                   = GenerateLock(readerType);

      m_setSerializedReferences = GenerateSetSerializedReferences(readerType);

      m_isLocked               = GenerateIsLocked(readerType);
    }
  }
}
