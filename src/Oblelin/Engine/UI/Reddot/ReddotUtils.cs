namespace Oblelin.Engine.UI.Reddot
{
    public static class ReddotUtils
    {
        public static char SPLIT_CHAR => UITag.SPLIT_CHAR; 
            
        public static bool CompareTag(this ReddotNode node, string path, int tagStartIndex = 0)
        {
            if (tagStartIndex < 0 || tagStartIndex >= path.Length - 1)
            {
                return false;
            }
            
            // The length passed is measured from tagStartIndex up to the next separator, or to
            // the end for the last segment.
            var splitIndex = path.IndexOf(SPLIT_CHAR, tagStartIndex);
            var length = (splitIndex < 0 ? path.Length : splitIndex) - tagStartIndex;
            return node.FullPath.CompareSubString(path, tagStartIndex, length);
        }

        /// <summary>
        /// Compares all of strA with the slice of strB starting at subBStart; the lengths must
        /// match exactly.
        /// </summary>
        public static bool CompareSubString(this string strA, in string strB, int subBStart, int subBLength)
        {
            if (strA.Length != subBLength)
            {
                return false;
            }
            
            for (int i = 0; i < subBLength; i++)
            {
                if (strA[i] != strB[subBStart + i])
                {
                    return false;
                }
            }

            return true;
        }
        
        public static bool CompareSubString(this string strA, int subAStart, int subALength, in string strB, int subBStart, int subBLength)
        {
            if (subALength != subBLength)
            {
                return false;
            }
            
            for (int i = 0; i < subALength; i++)
            {
                if (strA[subAStart + i] != strB[subBStart + i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks segment by segment that selfPath begins with otherPath's segments. The final
        /// segment of otherPath runs to its end and is compared as well.
        /// </summary>
        public static bool ContainsOtherPath(this string selfPath, string otherPath)
        {
            if (selfPath.Length < otherPath.Length)
            {
                return false;
            }
            
            var startIndex = 0;
            var splitIndex = otherPath.IndexOf(SPLIT_CHAR, 0);
            
            do
            {
                var segmentEnd = splitIndex > -1 ? splitIndex : otherPath.Length;
                if (!CompareSubString(selfPath, startIndex, segmentEnd - startIndex, otherPath, startIndex, segmentEnd - startIndex))
                {
                    return false;
                }

                startIndex = segmentEnd + 1;
                splitIndex = startIndex < otherPath.Length ? otherPath.IndexOf(SPLIT_CHAR, startIndex) : -1;
            } 
            while (startIndex <= otherPath.Length);
            
            
            // The last segment must end where selfPath's segment ends, so "a" is not found in
            // "ab/c".
            return selfPath.Length == otherPath.Length || selfPath[otherPath.Length] == SPLIT_CHAR;
        }
    }
}
