/*
 * Returns the error list held in a DataTable's "Errors" extended property, or a new empty list
 * when that entry is missing or holds another type.
 */
using System.Collections.Generic;
using System.Data;
using ValteMex.Data;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Core.Common.Swis
{
    internal static class FederatedResultTableParser
    {
        public static List<ErrorMessage> GetErrorsFromDataTable(DataTable data)
        {
            var errors = data.ExtendedProperties["Errors"] as List<ErrorMessage>;
            return errors ?? new List<ErrorMessage>();
        }
    }
}
