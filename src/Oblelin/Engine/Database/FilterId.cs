/*
 * Names a cached filter query by the source file and line of the call that made it, as filled in
 * by the caller-info attributes on ObjectDatabase.GetObjectsCached. It is the key in each per-type
 * result dictionary, so Equals and GetHashCode are what decide whether a cached result is found.
 */
using System;

namespace Oblelin.Engine.Database
{
    internal struct FilterId : IEquatable<FilterId>, IComparable, IComparable<FilterId>
    {
        public string FileName;
        public int LineNumber;

        public FilterId(string file, int line)
        {
            FileName = file;
            LineNumber = line;
        }

        /// <summary>
        /// Compares file names first, then line numbers; a value that isn't a FilterId gives -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            FilterId other;
            if (obj is FilterId)
                other = (FilterId)obj;
            else
                return -1;
            if (FileName.CompareTo(other.FileName) != 0)
                return FileName.CompareTo(other.FileName);
            return LineNumber.CompareTo(other.LineNumber);
        }

        /// <summary>
        /// Orders by line number first and uses the file name only to break ties.
        /// </summary>
        public int CompareTo(FilterId other)
        {
            var result = this.LineNumber.CompareTo(other.LineNumber);
            if (result != 0)
                return result;
            return this.FileName.CompareTo(other.FileName);
        }

        public bool Equals(FilterId other)
        {
            // File names are matched by reference, not by content. Caller file paths are inserted
            // as string literals, which the runtime interns, so calls from the same file pass the
            // same instance.
            return ReferenceEquals(FileName, other.FileName) && LineNumber == other.LineNumber;
        }

        public override bool Equals(object obj)
        {
            if (obj is FilterId filter)
                return ReferenceEquals(FileName, filter.FileName)
                       && LineNumber == filter.LineNumber;

            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -1466551034;
                hashCode = hashCode * -1521134295 + FileName.GetHashCode();
                hashCode = hashCode * -1521134295 + LineNumber.GetHashCode();
                return hashCode;
            }
        }
    }

}
