/*
 * Read contract for finding database objects by ConfigId, listing them with an optional type and
 * predicate filter, and checking whether a value is the kind of object the database holds.
 */
using System;
using System.Collections.Generic;

namespace Oblelin.Engine.Database
{
    public interface IObjectDatabase
    {
        bool Exists(ConfigId id);
        
        ICollection<DatabaseObject> GetObjects();
        ICollection<TValue> GetObjectsList<TValue>(ICollection<TValue> dest = null, Predicate<TValue> predicate = null)
            where TValue : class, IDatabaseObject;

        IReadOnlyList<DatabaseObject> GetObjectsById(IEnumerable<ConfigId> ids);

        HashSet<ConfigId> GetAllIds();
        
        DatabaseObject Get(ConfigId id);
        
        DatabaseObject GetObject(ConfigId targetId);
        TObject GetObject<TObject>(ConfigId targetId)
            where TObject : class, IDatabaseObject;

        bool IsCompatible(object target);
    } 
}
