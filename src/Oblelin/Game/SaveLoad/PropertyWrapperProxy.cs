/*
 * Creates and unwraps instances of Unity.Properties' PropertyWrapper<T>, which this code reaches
 * only by name. The generic definition is found once in the assembly of Property<,> and closed
 * over T. A constructor call and a Value getter are then compiled into delegates. Create boxes a
 * new wrapper around a value, and GetValue casts a wrapper back and reads its Value.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Unity.Properties;

namespace Oblelin.Game.SaveLoad
{

  internal readonly struct PropertyWrapperProxy<T>
  {
    public static object Create(T value)
    {
      return m_createFunc.Value(value);
    }

    public static T GetValue(object wrapper)
    {
      return m_valueGetter.Value(wrapper);
    }

    public static Type WrapperType => m_resultType.Value;

    private static Func<T, object> GenerateCreateFunc()
    {
      var parameter  = Expression.Parameter(typeof(T));
      // Uses the wrapper's constructor that takes a single T; the new instance is converted to
      // object, which boxes it if the wrapper is a struct.
      var newInst    = Expression.Convert(Expression.New(m_resultType.Value.GetConstructor(new []{typeof(T)}), parameter),
                                          typeof(object));
      var label      = Expression.Label(typeof(object));
      var @return    = Expression.Return(label, newInst, typeof(object));
      var labelExpression = Expression.Label(label, Expression.Default(typeof(object)));
      var blockExpression = Expression.Block(@return, labelExpression);
      return (Func<T, object>)Expression.Lambda(blockExpression, parameter).Compile();
    }

    private static Func<object, T> GenerateValueGetter()
    {
      var parameter  = Expression.Parameter(typeof(object));
      // Casts back to PropertyWrapper<T>, so an object of any other type throws when the getter
      // runs.
      var member     = Expression.PropertyOrField(Expression.Convert(parameter, m_resultType.Value), "Value");
      var label           = Expression.Label(typeof(T));
      var @return         = Expression.Return(label, member, typeof(T));
      var labelExpression = Expression.Label(label, Expression.Default(typeof(T)));
      var blockExpression = Expression.Block(@return, labelExpression);
      return (Func<object, T>)Expression.Lambda(blockExpression, parameter).Compile();
    }

    /// <summary>
    /// The Lazy wrappers keep these builders from running during static initialization, when
    /// m_resultType, declared later, would still be null.
    /// </summary>
    private static Lazy<Func<T, object>>                 m_createFunc = new Lazy<Func<T, object>>(GenerateCreateFunc);

    private static Lazy<Func<object, T>>                 m_valueGetter = new Lazy<Func<object, T>>(GenerateValueGetter);


    /// <summary>
    /// Example: for T = int this yields PropertyWrapper&lt;int&gt;.
    /// </summary>
    private static Type GetFinalType() => m_genericType.Value.MakeGenericType(new[] { typeof(T) });

    private static Lazy<Type> m_genericType  = new Lazy<Type>(GetPropertyWrapperType);

    private static Type GetPropertyWrapperType() {
      var types = typeof(Property<,>).Assembly.GetTypes();
      // PropertyWrapper`1 is the runtime name of a generic type with one type parameter; the
      // second filter also requires IsGenericType, and with no match the result is null, so
      // closing it over T throws.
      var generic = types.Where(x => x.Name == "PropertyWrapper`1");

      return generic.FirstOrDefault(x => x.Name == "PropertyWrapper`1" && x.IsGenericType);
    }

    private static Lazy<Type> m_resultType   = new Lazy<Type>(GetFinalType);
  }
}
