using System.Collections.Generic;
using ValteMex.Orion.Diagnostics.WebApi.Models;

namespace ValteMex.Orion.Diagnostics.WebApi.DataAccess
{
    public interface IDiagnosticsObjectsRepository
    {
        /// <summary>
        /// Returns a diagnostics object with results by its ID.
        /// </summary>
        DiagnosticsObject GetDiagnosticsObjectById(DiagnosticsObjectId id);

        /// <summary>
        /// Returns diagnostics objects with results by their IDs.
        /// </summary>
        IEnumerable<DiagnosticsObject> GetDiagnosticsObjectsByIds(IEnumerable<DiagnosticsObjectId> ids);


        /// <summary>
        /// Returns all diagnostics objects with all its results.
        /// </summary>
        DiagnosticsObjectResponse  GetDiagnosticsObjects(PagingParameters pagingParameter);
    }
}
