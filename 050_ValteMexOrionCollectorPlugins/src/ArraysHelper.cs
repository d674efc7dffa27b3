/*
 * Joins two or more two-column string tables into one new table, copying their rows in argument
 * order.
 */
using System.Collections.Generic;
using System.Linq;


namespace ValteMex.Orion.Collector.Plugins
{
    public static class ArraysHelper
    {
        public static string[,] ConcatArrays(string[,] a, string[,] b, params string[][,] nexts)
        {
            var arrays = new List<string[,]> { a, b };
            arrays.AddRange(nexts);
            // Row counts are summed, so tables of 3, 2 and 4 rows give 9; only columns 0 and 1 of
            // each row are copied.
            var sizeNewArray = arrays.Sum(n => n.GetLength(0));
            var newArr = new string[sizeNewArray, 2];
            int i = 0;
            foreach (var arr in arrays)
                for (int j = 0; j < arr.GetLength(0); j++)
                {
                    newArr[i, 0] = arr[j, 0];
                    newArr[i, 1] = arr[j, 1];
                    i++;
                }
            return newArr;
        }
    }
}
