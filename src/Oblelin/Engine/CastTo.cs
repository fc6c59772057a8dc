using System;
using System.Linq.Expressions;

namespace Oblelin.Engine
{
    /// <summary>
    /// Performs an implicit cast with the Result type from a generic object
    /// as found at http://stackoverflow.com/a/18221219/3219655
    /// </summary>
    public static class CastTo<TResult>
    {
        public static TResult From<TFrom>(TFrom value)
        {
            // The compiled converter is built once per TFrom/TResult pair when Cache is first
            // touched, then reused.
            return Cache<TFrom>.caster(value);
        }

        private static class Cache<TFrom>
        {
            private static Func<TFrom, TResult> Get()
            {
                ParameterExpression parameter = Expression.Parameter(typeof(TFrom));
                // Expression.Convert picks the built-in or user-defined conversion; an invalid
                // pair throws when the lambda is compiled.
                return Expression.Lambda<Func<TFrom, TResult>>(Expression.Convert(parameter, typeof(TResult)), parameter).Compile();
            }

            public static readonly Func<TFrom, TResult> caster = Get();
        }
    }
}
