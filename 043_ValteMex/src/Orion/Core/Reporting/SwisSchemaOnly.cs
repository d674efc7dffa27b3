/*
 * Turns the rows of a DataTable into a list of SwisColumnInfo objects by reading the table through
 * a data reader and an entity hydrator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ValteMex.Orion.Core.Common.DALs;

namespace ValteMex.Orion.Core.Reporting
{
    public sealed class SwisSchemaOnly
    {
        public static IList<SwisColumnInfo> FromTable(DataTable table)
        {
            if(table == null) throw new ArgumentNullException("table");

            // The reader is disposed once the hydrator has built the list.
            using (var reader = table.CreateDataReader())
                return EntityHydrator.PopulateCollectionFromReader<SwisColumnInfo>(reader);
        }
    }
}
