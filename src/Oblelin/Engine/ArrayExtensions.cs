/*
 * Provides null-safe emptiness and index checks for arrays, plus helpers for integer grids:
 * padding a grid to a square, finding its largest value, and mirroring every value against that
 * largest one. ReverseArrayValue gets its top value from GetMaxArrayValue before doing the
 * subtraction pass.
 */
using System;

namespace Oblelin.Engine
{
    public static class ArrayExtensions
    {
        public static bool IsNullOrEmpty<T>(this T[] arr)
        {
            return arr == null || arr.Length == 0;
        }

        public static bool IsValidIndex<T>(this T[] arr, int index)
        {
            // A null or empty array yields false for any index, including 0.
            return !arr.IsNullOrEmpty() && index >= 0 && index < arr.Length;
        }


        public static int[,] SquareArray(this int[,] array)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }

            int rowCount = array.GetLength(0);
            int colCount = array.GetLength(1);
            // The side is the larger dimension; e.g. a 2x3 grid becomes 3x3 and its third row is
            // all zero.
            int size = rowCount > colCount ? rowCount : colCount;

            int[,] squareArray = new int[size, size];
            for (int i = 0; i < size; ++i)
            {
                for (int j = 0; j < size; ++j)
                {
                    // Cells past the source bounds make the read throw, and the catch leaves those
                    // cells 0.
                    try
                    {
                        squareArray[i, j] = array[i, j];
                    }
                    catch (Exception)
                    {
                        squareArray[i, j] = 0;
                    }
                }
            }

            return squareArray;
        }

        public static int[,] ReverseArrayValue(this int[,] array)
        {
            int rowCount = array.GetLength(0);
            int colCount = array.GetLength(1);
            int highestVal = GetMaxArrayValue(array);

            int[,] reverseArray = new int[rowCount, colCount];

            for (int i = 0; i < rowCount; ++i)
            {
                for (int j = 0; j < colCount; ++j)
                {
                    // Each cell becomes the max minus itself: {0,2,5} with max 5 becomes {5,3,0},
                    // so the largest cells turn to 0.
                    reverseArray[i, j] = highestVal - array[i, j];
                }
            }

            return reverseArray;
        }

        public static int GetMaxArrayValue(this int[,] array)
        {
            int rowCount = array.GetLength(0);
            int colCount = array.GetLength(1);
            // Because the search starts at -1, an empty grid or one with only values below -1
            // returns -1.
            int highestVal = -1;

            for (int i = 0; i < rowCount; ++i)
            {
                for (int j = 0; j < colCount; ++j)
                {
                    if (highestVal < array[i, j])
                    {
                        highestVal = array[i, j];
                    }
                }
            }

            return highestVal;
        }
    }
}
