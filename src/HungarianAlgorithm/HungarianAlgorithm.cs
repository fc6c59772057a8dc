using System;

namespace HungarianAlgorithm
{
    /// <summary>
    /// Solves the assignment problem: gives each row of a cost matrix its own column so that the
    /// summed cost is the least possible (Hungarian method with row and column potentials).
    /// </summary>
    public static class HungarianAlgorithm
    {
        /// <summary>
        /// Returns for each row the index of its column, or -1 for a row left without one when
        /// there are more rows than columns.
        /// </summary>
        public static int[] FindAssignments(int[,] costs)
        {
            int rows = costs.GetLength(0);
            int columns = costs.GetLength(1);
            int size = Math.Max(rows, columns);

            // 1-based: column 0 and row 0 are the virtual start of each augmenting path.
            var rowPotential = new long[size + 1];
            var columnPotential = new long[size + 1];
            var rowOfColumn = new int[size + 1];
            var previousColumn = new int[size + 1];

            for (int row = 1; row <= size; row++)
            {
                rowOfColumn[0] = row;
                int column = 0;
                var slack = new long[size + 1];
                var visited = new bool[size + 1];
                for (int j = 0; j <= size; j++)
                {
                    slack[j] = long.MaxValue;
                }

                do
                {
                    visited[column] = true;
                    int currentRow = rowOfColumn[column];
                    long delta = long.MaxValue;
                    int nextColumn = 0;
                    for (int j = 1; j <= size; j++)
                    {
                        if (visited[j])
                        {
                            continue;
                        }

                        long reduced = Cost(costs, currentRow - 1, j - 1) - rowPotential[currentRow] - columnPotential[j];
                        if (reduced < slack[j])
                        {
                            slack[j] = reduced;
                            previousColumn[j] = column;
                        }
                        if (slack[j] < delta)
                        {
                            delta = slack[j];
                            nextColumn = j;
                        }
                    }

                    for (int j = 0; j <= size; j++)
                    {
                        if (visited[j])
                        {
                            rowPotential[rowOfColumn[j]] += delta;
                            columnPotential[j] -= delta;
                        }
                        else
                        {
                            slack[j] -= delta;
                        }
                    }

                    column = nextColumn;
                }
                while (rowOfColumn[column] != 0);

                // Flip the augmenting path back to the start.
                do
                {
                    int previous = previousColumn[column];
                    rowOfColumn[column] = rowOfColumn[previous];
                    column = previous;
                }
                while (column != 0);
            }

            var assignments = new int[rows];
            for (int i = 0; i < rows; i++)
            {
                assignments[i] = -1;
            }
            for (int j = 1; j <= size; j++)
            {
                int row = rowOfColumn[j] - 1;
                if (row < rows && j - 1 < columns)
                {
                    assignments[row] = j - 1;
                }
            }

            return assignments;
        }

        /// <summary>
        /// Cells outside a non-square matrix cost nothing.
        /// </summary>
        private static long Cost(int[,] costs, int row, int column)
        {
            return row < costs.GetLength(0) && column < costs.GetLength(1) ? costs[row, column] : 0;
        }
    }
}
