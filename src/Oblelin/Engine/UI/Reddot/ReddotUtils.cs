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
            
            // The length passed is the separator index minus 1, not a length measured from
            // tagStartIndex.
            var length = path.IndexOf(SPLIT_CHAR, tagStartIndex) - 1;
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
        /// Checks segment by segment that selfPath begins with otherPath's segments. The loop stops
        /// at otherPath's last separator, so its final segment is never compared.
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
                if (!CompareSubString(selfPath, startIndex, splitIndex - startIndex, otherPath, startIndex, splitIndex - startIndex))
                {
                    return false;
                }

                startIndex = splitIndex + 1;
                splitIndex = otherPath.IndexOf(SPLIT_CHAR, startIndex);
            } 
            while (splitIndex > -1);
            
            
            return true;
        }
    }
}
