/*
 * Calls the non-public generic PropertyContainer.Visit overload that takes the container by ref,
 * the library's internal IVisitor, and VisitParameters, closed over PropertyWrapper<T>. The open
 * method is found once by reflection. A nested struct for each T caches a delegate that calls it
 * through MethodInfo.Invoke and copies the by-ref container back.
 */
using System;
using System.Linq;
using System.Reflection;
using Unity.Properties;

namespace Oblelin.Game.SaveLoad
{
  internal readonly struct PropertyContainerProxy
  {
    private delegate void VisitDelegate(ref object container, object visitor, VisitParameters parameters);

    public static void Visit<T>(ref object container, object value, VisitParameters parameters = default)
    {
      // container must be a boxed PropertyWrapper<T>, and value an IVisitor such as
      // JsonPropertyReaderProxy.Value; after the call, container holds the visited wrapper.
      GenericMethodInstance<T>.Method.Value.Invoke(ref container, value, parameters);
    }

    private static MethodInfo GetPropertyContainerVisitMethodInfo()
    {
      var ivisitorType = typeof(PropertyVisitor).Assembly.GetTypes()
                                                .Where(x => x.Name == "IVisitor")
                                                .FirstOrDefault();
        // Matches by shape: a generic Visit with three parameters, by-ref first, IVisitor second,
        // VisitParameters third; First throws InvalidOperationException if none matches.
        return typeof(PropertyContainer).GetMethods((BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                                        .Where(x => x.Name == "Visit"
                                                 && x.IsGenericMethod
                                                 && x.GetParameters() != null
                                                 && x.GetParameters().Length == 3
                                                 && x.GetParameters()[0].ParameterType.IsByRef
                                                 && x.GetParameters()[1].ParameterType == ivisitorType
                                                 && x.GetParameters()[2].ParameterType == typeof(VisitParameters)
                                              )
                                        .First();
    }


    readonly static Lazy<MethodInfo> m_visitMethodInfo = new Lazy<MethodInfo>(GetPropertyContainerVisitMethodInfo);

    private readonly struct GenericMethodInstance<TData>
    {
      private static VisitDelegate CreateMethod()
      {
        // Closes the open Visit over PropertyWrapper<TData>, not over TData itself.
        var methodInfo = m_visitMethodInfo.Value.MakeGenericMethod(PropertyWrapperProxy<TData>.WrapperType);
        return (ref object container, object propVisitor, VisitParameters parameters) =>
               {
                 var @params = new object[]
                               {
                                 container, propVisitor, parameters,
                               };
                 methodInfo.Invoke(null, @params);
                 // MethodInfo.Invoke writes a by-ref argument's final value back into the argument
                 // array, so it is copied out to update the caller's container.
                 container = @params[0];
               };
      }

      /// <summary>
      /// A static field of a generic nested type, so each TData gets its own lazily built delegate.
      /// </summary>
      public readonly static Lazy<VisitDelegate> Method =
        new Lazy<VisitDelegate>(CreateMethod);
    }
  }
}
