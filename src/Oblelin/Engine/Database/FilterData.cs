using System;
using UnityEngine;

namespace Oblelin.Engine.Database
{
    // We don't want to use the id serialization that is supported by unity and Odin
    // In this case we spend quite a few CPU-time. It means we can't track filters changes at all
    // Because this id is used for filters only
    internal struct FilterData<TObject> : IEquatable<FilterData<TObject>>
        where TObject : DatabaseObject
    {
        /// <summary>
        /// A filter query: the predicate plus the call-site key that its result is cached under.
        /// </summary>
        public Func<TObject, bool> Predicate;
        
        public FilterId Id;

        public bool Equals(FilterData<TObject> other)
        {
            // Equality ignores the predicate, and so does the hash: a call site's new predicate
            // finds its filter again.
            return Id.Equals(other.Id);
        }

        public override bool Equals(object obj)
        {
            return obj is FilterData<TObject> target && Equals(target);
        }

        public override int GetHashCode()
        {
            var hash = Id.GetHashCode();

            return hash;
        }
    }
}
