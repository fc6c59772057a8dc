using System;
using System.Collections.Generic;

namespace Oblelin.Engine.Database
{
    // Left out of the build: FilterData stands in FilterData.cs too, with its equality (see README).
#if OBLELIN_DUPLICATE_COPY
    /// <summary>
    /// Pairs a filter id with its predicate so a filter can be found and removed by id.
    /// </summary>
    internal struct FilterData<TObject>
    {
        public FilterId Id;
        public Func<TObject, bool> Predicate;
    }
#endif

    public interface IDatabaseObject
    {
        ConfigId Id { get; }
    }

    // Left out of the build: IObjectDatabase stands in IObjectDatabase.cs too, fuller (see README).
#if OBLELIN_DUPLICATE_COPY
    /// <summary>
    /// Non-generic view of a typed database. IsCompatible checks whether the target fits this
    /// database before it is used.
    /// </summary>
    internal interface IObjectDatabase
    {
        bool IsCompatible(object target);
        HashSet<ConfigId> GetAllIds();
        IList<DatabaseObject> GetAll();
        DatabaseObject Get(ConfigId id);
        /// <summary>
        /// Drops entries whose object has become null, for example a destroyed Unity object.
        /// </summary>
        void RemoveNullObjects();
    }
#endif
}
