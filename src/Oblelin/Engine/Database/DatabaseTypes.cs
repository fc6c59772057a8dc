using System;
using System.Collections.Generic;

namespace Oblelin.Engine.Database
{
    /// <summary>
    /// Pairs a filter id with its predicate so a filter can be found and removed by id.
    /// </summary>
    internal struct FilterData<TObject>
    {
        public FilterId Id;
        public Func<TObject, bool> Predicate;
    }

    public interface IDatabaseObject
    {
        ConfigId Id { get; }
    }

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
}
