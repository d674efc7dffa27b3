using System;
using System.Data;
using System.Linq;
using ValteMex.Netflow.Utils;

namespace ValteMex.Netflow.Common
{
    /// <summary>
    /// Provides common method for manipulation with <code>DataTable</code>
    /// </summary>
    public static class DataTableHelper
    {
        /// <summary>
        /// Merges (inner join) more than one <code>DataTable</code> into one according to key columns
        /// <remarks>Note: This method modifies the given DataTables.</remarks>
        /// </summary>
        /// <param name="partialResults">instances of <code>DataTable</code> to merges</param>
        /// <param name="keyColumnNames">names of columns used as key columns for merging (existing in very DataTable)</param>
        /// <returns>merged <code>DataTable</code></returns>
        public static DataTable MergeDataTablesWithKey(DataTable[] partialResults, string[] keyColumnNames)
        {
            if (partialResults == null)
            {
                throw new ArgumentNullException("partialResults");
            }
            if (keyColumnNames == null || keyColumnNames.Length < 1)
            {
                throw new ArgumentException("keyColumnNames must contain at least one name");
            }

            // A single table is returned as is, with no key set; an empty array throws
            // IndexOutOfRangeException here rather than an argument error.
            if (partialResults.Length <= 1)
            {
                return partialResults[0];
            }

            // Every table gets a primary key before merging, so Merge can match rows by key and
            // fold columns from later tables into rows of the first one.
            for (int i = 0; i < partialResults.Length; i++)
            {
                //if this data table contains all columns specified by keyColumnNames, it will be used as a key column
                if (keyColumnNames.All(partialResults[i].Columns.Contains))
                {
                    partialResults[i].PrimaryKey = keyColumnNames.Select(keyColumnName => partialResults[i].Columns[keyColumnName])
                        .ToArray();
                }
                if (i > 0)
                {
                    // The first table is the merge target and is changed in place; later tables
                    // only have their PrimaryKey set.
                    partialResults[0].Merge(partialResults[i]);
                }
            }

            return partialResults[0];
        }

        /// <summary>
        /// Creates truncated copies of values in column <code>oldColumn</code> which are limited to 255 characters, clears <param name="oldColumn"/> and stores copies in <code>newColumn</code>
        /// </summary>
        /// <param name="table">table to modify</param>
        /// <param name="oldColumn">column with all strings</param>
        /// <param name="newColumn">place to store truncated strings</param>
        /// <returns>original table with truncated strings in <code>newColumn</code> and cleared original column</returns>
        public static DataTable AddColumnWithTruncatedStringFor(DataTable table, string oldColumn, string newColumn)
        {
            if (table == null)
            {
                // A null table passes straight through instead of throwing, unlike the column
                // checks below.
                return null;
            }
            if (!table.Columns.Contains(oldColumn))
            {
                throw new ArgumentException("Column which you want to truncate does not exist.", "oldColumn");
            }
            if (table.Columns.Contains(newColumn))
            {
                throw new ArgumentException("Column which you want to add already exist.", "newColumn");
            }

            // The new column is added with the default string type, so it can hold the truncated
            // text.
            table.Columns.Add(newColumn);

            foreach (var row in table.Rows.OfType<DataRow>())
            {
                // The cast throws if the old column holds DBNull or a non-string value.
                row[newColumn] = StringHelper.TruncateLongText(((string)row[oldColumn]));
            }

            return table;
        }
    }
}
